/*
 * Authentication refusal raised as an exception that also carries a status info value and keeps
 * the constructor's message as Cause.
 */
using OBROVIK.Utility.DomainModel.TaskManager.Enum;

namespace KDM.AccessDevice.DeviceController
{
    /// <summary>The device refused the credentials.</summary>
    public class DeviceControllerAuthenticationException : DeviceControllerException
    {
        public DeviceControllerAuthenticationException(string message, OperationStatusInfo statusInfo)
            : base(message)
        {
            StatusInfo = statusInfo;
            // Cause is the same text that the base constructor stores as Message.
            Cause = message;
        }

        public OperationStatusInfo StatusInfo { get; }

        public string Cause { get; }
    }
}
