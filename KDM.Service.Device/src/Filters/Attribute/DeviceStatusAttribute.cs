/*
 * Before the action runs, takes device ids from one named argument, asks the IDeviceFilterService
 * resolved from the IoC container about each id in turn, and sets a 400 result at the first
 * failing device the flags do not excuse. A missing or null argument, or no registered filter
 * service, lets the request through unchecked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using KDM.Service.Device.Filters.Abstract;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using OBROVIK.Worker.Base.Models;

namespace KDM.Service.Device.Filters.Attribute
{
    /// <summary>Rejects (400) a request for devices that may not take part in an operation. The argument named
    /// <c>argumentName</c> is a device id, a list of ids, or a model with DeviceIds; the flags also reject offline devices
    /// (first), let unknown devices pass (second), and check only the first device (third).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class DeviceStatusAttribute : ActionFilterAttribute
    {
        private readonly string argumentName;
        private readonly bool checkOnline;
        private readonly bool allowUnknown;
        private readonly bool firstOnly;

        public DeviceStatusAttribute(string argumentName, bool checkOnline = false, bool allowUnknown = false, bool firstOnly = false)
        {
            this.argumentName = argumentName;
            this.checkOnline = checkOnline;
            this.allowUnknown = allowUnknown;
            this.firstOnly = firstOnly;
        }

        public override void OnActionExecuting(ActionExecutingContext context)
        {
            if (!context.ActionArguments.TryGetValue(argumentName, out object argument) || argument == null)
            {
                return;
            }
            var filter = IoC.Instance().Get<IDeviceFilterService>();
            if (filter == null)
            {
                return;
            }
            // Listed once; an argument holding no ids lets the request through.
            var deviceIds = GetDeviceIds(argument).ToList();
            foreach (string deviceId in firstOnly ? deviceIds.Take(1) : deviceIds)
            {
                // Waits on the async check synchronously, since this filter hook is synchronous;
                // devices are checked one by one.
                var result = filter.ValidateDevicesForDsAsync(deviceId, SubOperationType.VALIDATION).GetAwaiter().GetResult();
                // Passes on a null result or success. DeviceUnreachable passes unless checkOnline
                // is set; DeviceParamsNotFound passes only with allowUnknown. E.g. with default
                // flags an unreachable device passes, one without stored params is rejected.
                if (result == null || result.Status == OperationExecutionStatus.Success
                    || (!checkOnline && result.StatusInfo == OperationStatusInfo.DeviceUnreachable)
                    || (allowUnknown && result.StatusInfo == OperationStatusInfo.DeviceParamsNotFound))
                {
                    continue;
                }
                context.Result = new BadRequestObjectResult($"Device {deviceId}: {result.StatusInfo}");
                return;
            }
        }

        /// <summary>
        /// A string is one id and a string sequence is used as given; any other object is read
        /// through a public DeviceIds property by reflection, and without one, or with a value that
        /// is not a string sequence, it yields no ids.
        /// </summary>
        private static IEnumerable<string> GetDeviceIds(object argument)
        {
            switch (argument)
            {
                case string id:
                    return new[] { id };
                case IEnumerable<string> ids:
                    return ids;
                default:
                    var property = argument.GetType().GetProperty("DeviceIds");
                    return property?.GetValue(argument) as IEnumerable<string> ?? Enumerable.Empty<string>();
            }
        }
    }
}
