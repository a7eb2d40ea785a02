/*
 * Pairs the SOAP login_system response with whether the login went over SSL, so one login attempt
 * hands back both; the two values are fixed at construction.
 */
using WSAuthenticationAuthorization = KDM.AccessDevice.DeviceController.Core.Services.Soap.AuthenticationAuthorization;

namespace SyreVo.AccessDevice.DeviceRegistration.WSDL
{
    internal class WsdlAuthenticationResult
    {
        public WsdlAuthenticationResult(
            WSAuthenticationAuthorization.login_systemResponse response,
            bool wasSslUsed)
        {
            Response = response;
            WasSslUsed = wasSslUsed;
        }

        public WSAuthenticationAuthorization.login_systemResponse Response { get; }

        public bool WasSslUsed { get; }
    }
}
