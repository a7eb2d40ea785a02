/*
 * Restarts each device of a reserved task with one SNMP SET. ReservedTaskDevices records whether
 * each device succeeded or failed.
 */
using System;
using System.Threading.Tasks;
using KDM.AccessDevice.DeviceController;
using KDM.AccessDevice.DeviceController.Core.Adaptors;
using KDM.AccessDevice.DeviceController.Core.Adaptors.Snmp;
using KDM.Service.Restart.Service.Abstract;
using OBROVIK.Utility.DomainModel.Restart.Enums;
using OBROVIK.Utility.Ioc;

namespace KDM.Service.Restart.Service
{
    /// <summary>Restarts devices by an SNMP SET of prtGeneralReset (Printer-MIB): powerCycleReset (4) for
    /// <see cref="RestartType.Clear"/>, resetToNVRAM (5) for <see cref="RestartType.Reset"/>.</summary>
    [ImplementationOf(typeof(IRestartService))]
    public class RestartService : IRestartService
    {
        public Task ScheduleReservedTaskRestart(string[] deviceIds, RestartType restartType, string reservedTaskId)
        {
            // Clear maps to 4, and every other RestartType, not only Reset, maps to 5.
            int reset = restartType == RestartType.Clear ? 4 : 5;
            return ReservedTaskDevices.RunAsync(deviceIds, reservedTaskId, async device =>
            {
                var target = new SnmpTarget(new AdaptorParams(device).AdaptorSnmpParams);
                // Sets instance 1 of prtGeneralReset on a target built from the device's SNMP
                // adaptor parameters.
                SnmpData result = await new SnmpAdaptor().SendSetAsync(target, Mib.Instance.GetOid("prtGeneralReset", 1), reset);
                if (result.OpStatus != OperationStatus.Success)
                {
                    // The exception marks this device FAILED. ReservedTaskDevices catches and logs
                    // it, then moves on to the next device.
                    throw new InvalidOperationException($"{device.IpAddress} refused the restart: {result.OpStatus}");
                }
            });
        }
    }
}
