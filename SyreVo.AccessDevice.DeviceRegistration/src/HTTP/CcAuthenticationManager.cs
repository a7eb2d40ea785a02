/*
 * Adapts the shared HTTP login flow to one device web interface by supplying the login CGI path,
 * the page expected after success and the form fields posted for each login type. When the base
 * login fails with any registration error other than access denied, Authenticate makes one
 * fallback login in off mode, using an empty user name and the adaptor's command-center password.
 * If that fallback fails too, its login result is turned into a new registration error.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Ioc;
using SyreVo.AccessDevice.DeviceRegistration.Exceptions;
using NDomDevice = OBROVIK.Utility.DomainModel.Device;
using SyreVo.AccessDevice.DeviceRegistration.Models;

namespace SyreVo.AccessDevice.DeviceRegistration.HTTP
{
    internal class CcAuthenticationManager : HttpAuthenticationManager
    {
        public CcAuthenticationManager(
            string deviceId,
            NDomDevice.DeviceAdaptorParams adaptorParams)
            : base(deviceId, adaptorParams)
        {
        }

        protected override string SuccessFile => "/eng/index.htm";

        public override HttpAuthenticationResult Authenticate()
        {
            try
            {
                return base.Authenticate();
            }
            catch (DeviceRegistrationException e)
            {
                // Access denied is passed on unchanged, so the fallback login runs only for other
                // registration errors.
                if (e.Error == DeviceRegistrationError.Http_Authorization_AccessDenied)
                    throw;

                // On success the result is built from isSufficient alone; on failure GetError maps
                // the fallback's login result to the error code that is thrown.
                if (TryAuthenticate(string.Empty, AdaptorParams.CommandCenterPassword, LoginType.Off, out var loginResult, out var isSufficient))
                    return new HttpAuthenticationResult(isSufficient);

                throw new DeviceRegistrationException(GetError(loginResult));
            }
        }

        protected override Dictionary<string, string> BuildRequestParameters(string login, string password, LoginType type)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("func", "authLogin");
            parameters.Add("arg01_UserName", login);
            parameters.Add("arg02_Password", password);
            // okhtmfile takes its value from SuccessFile, so overriding that property also changes
            // this posted field.
            parameters.Add("okhtmfile", SuccessFile);
            parameters.Add("failhtmfile", "/start/StartAccessDenied.htm");

            if (type == LoginType.Off)
            {
                parameters.Add("arg03_LoginType", "1");
                parameters.Add("arg04_LoginFrom", "0");
            }
            else if (type == LoginType.Network)
            {
                parameters.Add("arg03_LoginType", "2");
                parameters.Add("arg04_LoginFrom", "1");
            }
            else
            {
                parameters.Add("arg03_LoginType", string.Empty);
                parameters.Add("arg04_LoginFrom", string.Empty);
            }
            parameters.Add("arg05_AccountId", string.Empty);
            parameters.Add("arg06_DomainName", string.Empty);
            parameters.Add("submit001", "OK");
            parameters.Add("language", "../eng/index.htm");
            return parameters;
        }

        protected override string GetLoginUrl(string url)
        {
            return $"{url}/start/login.cgi";
        }
    }
}
