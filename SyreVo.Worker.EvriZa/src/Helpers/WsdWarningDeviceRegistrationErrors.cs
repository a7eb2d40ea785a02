namespace SyreVo.Worker.EvriZa.Services.Helpers
{
    using SyreVo.AccessDevice.DeviceRegistration.Models;

    using System.Collections.Generic;

    internal static class WsdWarningDeviceRegistrationErrors
    {
        /// <summary>
        /// The wsd warning errors list.
        /// </summary>
        private static readonly List<DeviceRegistrationError> Errors = new List<DeviceRegistrationError>
                                                                       {
                                                                       DeviceRegistrationError.EndpointUrlIsIncorrect,       //<! wsd-incorrect-endpoint-url
                                                                       DeviceRegistrationError.WrongResponseHostname,        //<! wsd-wrong-response-host-name response-host-name
                                                                       DeviceRegistrationError.IncorrectResponseParameter,   //<! wsd-incorrect-response-parameter response parameter "result" has invalid value or missing
                                                                       DeviceRegistrationError.ResponseUrlContainsQueryString, //<! wsd-response-url-contains-query
                                                                       DeviceRegistrationError.ResponseUrlContainsFragment,  //<! wsd-response-url-contains-fragment
                                                                       DeviceRegistrationError.IncorrectResponsePath,        //<! wsd-incorrect-response-path response path invalid for discovery request
                                                                       DeviceRegistrationError.ResponseQueryNotContainResult, //<! wsd-response-query-not-contain-result response-query does not contain 'result'
                                                                       DeviceRegistrationError.ResponseNotContainXmlData,    //<! wsd-response-not-contain-xml response query does not contain 'data' parameter contains xml
                                                                       DeviceRegistrationError.UnknownIpProcAddParameter,    //<! wsd-unknown-ip-procaddr <wsd-unknown-ip-procaddr:{0}> IpProcAddr parameter
                                                                       DeviceRegistrationError.TooManyIpProcAddParameters,   //<! wsd-too-many-ip-procaddr-params
                                                                       DeviceRegistrationError.IncorrectServerParameters,    //<! wsd-incorrect-server-parameters
                                                                       DeviceRegistrationError.InvalidIpProcAddPort,
                                                                       DeviceRegistrationError.UpdatePhoneHomeInformationTimeoutFailed
                                                                       };

        /// <summary>
        /// The check warning error.
        /// </summary>
        /// <param name="registrationError">
        /// The registration error.
        /// </param>
        /// <returns>
        /// True if warning error, otherwise false.
        /// </returns>
        public static bool CheckDeviceregistrationError(this DeviceRegistrationError registrationError)
        {
            if (Errors.Contains(registrationError))
            {
                return true;
            }

            return false;
        }
    }
}
