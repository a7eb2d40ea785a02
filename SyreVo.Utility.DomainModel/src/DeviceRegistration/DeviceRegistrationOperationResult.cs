/*
 * Records the outcome of a device registration and turns it into a sub-operation result tagged as
 * a device registration result. Only a Success status becomes a successful result; every other
 * status becomes Failure, and the full status is kept as the reason.
 */
using System;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using SyreVo.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.DeviceRegistration.Enums;

namespace SyreVo.Utility.DomainModel.DeviceRegistration
{
    public class DeviceRegistrationOperationResult
    {
        public OperationStatusInfo OperationStatus { get; set; }

        public RegistrationType? RegistrationType { get; set; }

        public RegistrationMethod? RegistrationMethod { get; set; }

        public SubOperationDetailedJSONResult ToSubOperationResult()
        {
            var subOperationResult =  new SubOperationDetailedJSONResult { Type = SubOperationType.DeviceRegistrationResult };

            subOperationResult.Result = OperationStatus == OperationStatusInfo.Success
                ? OBROVIK.Utility.DomainModel.TaskManager.Enum.OperationStatus.Success
                : OBROVIK.Utility.DomainModel.TaskManager.Enum.OperationStatus.Failure;

            subOperationResult.Reason = OperationStatus;

            // Name and Value take the enum names of the method and the type and stay null when
            // either is unset; for example, Manual with no type gives Name "Manual" and Value
            // null.
            subOperationResult.Name = RegistrationMethod?.ToString();

            subOperationResult.Value = RegistrationType?.ToString();

            return subOperationResult;
        }
    }
}
