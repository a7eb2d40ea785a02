/*
 * Checks that the unencrypted passwords in a registration request stay within a fixed length and
 * reports the first one that is too long through the out message.
 */
namespace SyreVo.Utility.DomainModel.DeviceRegistration.RequestModels
{
    public static class DeviceRegistrationRequestExtentionMethods
    {
        /// <summary>
        /// The limit is inclusive; for example, a 65-character proxy password fails with "Proxy
        /// password maximum number of characters: 64".
        /// </summary>
        private const int max_pass_length = 64;

        public static bool ValidateUnencryptedPasswords(this DeviceRegistrationRequest registrationRequest, out string errorMessage)
        {
            errorMessage = string.Empty;

            // The checks run in the order manager, proxy, command center and stop at the first
            // failure; a null anywhere in a chain makes the lifted comparison false, so a missing
            // part passes.
            if (registrationRequest?.RegistrationSettings?.ManagerCredentials?.Password?.Length > max_pass_length)
            {
                errorMessage = string.Format("Manager password maximum number of characters: {0}", max_pass_length);
            }
            else if (registrationRequest?.RegistrationSettings?.DaSettings?.ProxySettings?.Password?.Length > max_pass_length)
            {
                errorMessage = string.Format("Proxy password maximum number of characters: {0}", max_pass_length);
            }
            else if (registrationRequest?.RegistrationSettings?.DaSettings?.Version11AndEarlier?.CommandCenterCredentials?.Password?.Length > max_pass_length)
            {
                errorMessage = string.Format("Command center password maximum number of characters: {0}", max_pass_length); 
            }

            // True only when no check has set a message.
            return string.IsNullOrEmpty(errorMessage);
        }
    }
}
