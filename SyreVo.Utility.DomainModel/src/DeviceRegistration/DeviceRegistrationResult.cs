/*
 * Records the outcome of registering one device; every setter is private, so the values are fixed
 * by the constructor.
 */
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using SyreVo.Utility.DomainModel.DeviceRegistration.Enums;

namespace SyreVo.Utility.DomainModel.DeviceRegistration
{
    public class DeviceRegistrationResult
    {
        public DeviceRegistrationResult(string deviceId, OperationStatusInfo operationStatus, string groupName)
        {
            this.DeviceId = deviceId;
            this.OperationStatus = operationStatus;
            this.GroupName = groupName;
        }

        public string DeviceId { get; private set; }

        /// <summary>
        /// Computed on each read from OperationStatus: only Success gives
        /// RegistrationResult.Success, and any other status gives Failed.
        /// </summary>
        public RegistrationResult Result
        {
            get
            {
                return OperationStatus == OperationStatusInfo.Success
                    ? RegistrationResult.Success
                    : RegistrationResult.Failed;
            }
        }

        public OperationStatusInfo OperationStatus { get; private set; }

        public string GroupName { get; private set; }

        /// <summary>
        /// Builds a log line such as device ID = d1, operation status = Success, group = 'Sales';
        /// an empty or null group shows as ''.
        /// </summary>
        public override string ToString()
        {
            return
                $"device ID = {this.DeviceId}, operation status = {this.OperationStatus.ToString()}, group = '{this.GroupName}'";
        }

    }
}
