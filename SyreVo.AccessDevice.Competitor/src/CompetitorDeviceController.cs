/*
 * Presents one device controller that reads a single property over SNMP and does everything else
 * through its own MPS controller. The SNMP controller is passed in and may be null. The MPS
 * controller is built in the constructor from the adaptor parameters. Writes, cache clearing,
 * wake-up, status and polling checks all forward to the MPS controller. Both read overloads meet
 * in GetPropertyImplAsync, which picks the backend. The factory builds one wrapper per call from
 * the context's SNMP controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using KDM.AccessDevice.DeviceController;
using KDM.AccessDevice.DeviceController.Core.Adaptors;
using UtilityDomainModel = OBROVIK.Utility.DomainModel;
using OBROVIK.Utility.DomainModel.Device.Enums;

namespace SyreVo.AccessDevice.Competitor
{
    public partial class CompetitorDeviceController : IDeviceController, IMpsDeviceController
    {
        /// <summary>
        /// This is the only property ID that can be read over SNMP; every write, even to this ID,
        /// goes to the MPS controller.
        /// </summary>
        private const int SnmpOnlyPropertyId = 5042;

        /// <summary>
        /// May be null, in which case reads of SnmpOnlyPropertyId fall back to the MPS controller.
        /// </summary>
        private readonly SnmpDeviceController snmpDeviceController;
        private readonly MpsDeviceController mpsController;

        public CompetitorDeviceController(SnmpDeviceController snmpDeviceController, AdaptorParams adaptorParams)
        {
            this.snmpDeviceController = snmpDeviceController;
            // Each wrapper creates and holds its own MPS controller, so the MPS cache and status
            // belong to this instance.
            mpsController = new MpsDeviceController(adaptorParams);
        }

        public string IpAddress => mpsController.IpAddress;

        public async Task<object> GetPropertyAsync(int propID)
        {
            return await GetPropertyImplAsync(propID, null);
        }

        public async Task<object> GetPropertyAsync(int propID, Hashtable additionalParams)
        {
            return await GetPropertyImplAsync(propID, additionalParams);
        }

        public async Task<object> SetPropertyAsync(int propID, object val) => await mpsController.SetPropertyAsync(propID, val);

        public async Task<object> SetPropertyAsync(int propID, object val, Hashtable additionalParams) => await mpsController.SetPropertyAsync(propID, val, additionalParams);

        public async Task<List<object>> SetPropertiesAsync(Dictionary<int, object> props) => await mpsController.SetPropertiesAsync(props);

        public async Task<List<object>> SetPropertiesAsync(Dictionary<int, object> props, Dictionary<int, Hashtable> additionalParams) => await mpsController.SetPropertiesAsync(props, additionalParams);

        public void ClearCache() => mpsController?.ClearCache();

        public async Task WakeUpAsync() => await mpsController.WakeUpAsync();

        public async Task<DeviceStatus> GetDeviceStatusAsync() => await mpsController.GetDeviceStatusAsync();

        MpsDeviceStatus IMpsDeviceController.GetMpsDeviceStatus() => ((IMpsDeviceController)mpsController).GetMpsDeviceStatus();

        /// <summary>
        /// The nullable IDeviceController member forwards to the explicit IMpsDeviceController one,
        /// which forwards to the MPS controller, so both give the same status.
        /// </summary>
        MpsDeviceStatus? IDeviceController.GetMpsDeviceStatus() => ((IMpsDeviceController)this).GetMpsDeviceStatus();

        public bool? MpsCountersPolledSuccessfuly() => mpsController.MpsCountersPolledSuccessfuly();

        public bool? MpsConsumablesPolledSuccessfuly() => mpsController.MpsConsumablesPolledSuccessfuly();

        /// <summary>
        /// Example: propID 5042 with an SNMP controller goes to SNMP, while 5042 without one, or
        /// any other ID, goes to MPS. additionalParams is passed on unchanged and is null from the
        /// one-argument overload.
        /// </summary>
        private async Task<object> GetPropertyImplAsync(int propID, Hashtable additionalParams)
        {
            if (propID == SnmpOnlyPropertyId && snmpDeviceController != null)
            {
                return await snmpDeviceController.GetPropertyAsync(propID, additionalParams);
            }

            return await mpsController.GetPropertyAsync(propID, additionalParams);
        }
    }

    public class DeviceControllerFactory : IDeviceControllerFactory
    {
        /// <summary>
        /// The context's SNMP controller is handed over as is, so it may be null.
        /// </summary>
        public IDeviceController GetController(DeviceControllerFactoryContext context, AdaptorParams adaptorParams) => new CompetitorDeviceController(context.SnmpDeviceController, adaptorParams);

        public IZenviviaUsbController GetUsbController(AdaptorParams adaptorParams) => new ZenviviaUsbController(adaptorParams);
    }
}
