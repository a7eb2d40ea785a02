/*
 * Helpers for notification building: they map an operation status to its localization key and read
 * an embedded resource from the assembly declaring a given type.
 */
using System.Reflection;
using OBROVIK.Utility.Common.Email;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;

namespace OBROVIK.Utility.Notifications.Helpers
{
    public static class MessageUtils
    {
        public static string GetResultKey(this OperationStatus status)
        {
            switch (status)
            {
                case OperationStatus.Success:
                    return "MAILNOTIFY_SUCCESS";
                case OperationStatus.Skipped:
                    return "MAILNOTIFY_SUCCESS_SKIPPED";
                case OperationStatus.Cancelled:
                    return "MAILNOTIFY_CANCELLED";
                default:
                    // Any status other than the three above, including undefined enum values,
                    // gives the failure key.
                    return "MAILNOTIFY_FAILED";
            }
        }

        public static string LoadResource<T>(string name)
        {
            return Utils.LoadResource(ThisAssembly<T>(), name);
        }

        private static System.Reflection.Assembly ThisAssembly<T>()
        {
            return typeof(T).GetTypeInfo().Assembly;
        }
    }
}
