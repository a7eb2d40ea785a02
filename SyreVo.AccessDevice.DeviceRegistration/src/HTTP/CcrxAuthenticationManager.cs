/*
 * Adapts the shared HTTP login flow to a device whose login lives under the startwlm path by
 * supplying the login URL, the success page and the form fields. It also changes how the access
 * level in a response is read. Both okhtmfile and failhtmfile point to the same page, and
 * arg04_LoginFrom is fixed whatever the login type.
 */
using System.Collections.Generic;
using OBROVIK.Utility.Ioc;
using NDomDevice = OBROVIK.Utility.DomainModel.Device;
using Microsoft.Extensions.Logging;
using SyreVo.AccessDevice.DeviceRegistration.Models;

namespace SyreVo.AccessDevice.DeviceRegistration.HTTP
{
    internal class CcrxAuthenticationManager : HttpAuthenticationManager
    {
        public CcrxAuthenticationManager(
            string deviceId,
            NDomDevice.DeviceAdaptorParams adaptorParams)
            : base(deviceId, adaptorParams)
        {
        }

        protected override string SuccessFile => "/startwlm/Start_Wlm.htm";

        protected override HttpAccessLevel ParseAccessLevel(string level, bool doesResponseSuccess)
        {
            // A response judged successful but carrying no level becomes NonAuthorized here; every
            // other case, including a failed response with no level, goes to the base parser.
            if (doesResponseSuccess && level == null)
                return HttpAccessLevel.NonAuthorized;

            return base.ParseAccessLevel(level, doesResponseSuccess);
        }

        protected override Dictionary<string, string> BuildRequestParameters(string login, string password, LoginType type)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("func", "authLogin");
            parameters.Add("arg01_UserName", login);
            parameters.Add("arg02_Password", password);
            // These pages are written out rather than read from SuccessFile, so changing that
            // property does not change these two fields.
            parameters.Add("okhtmfile", "/startwlm/Start_Wlm.htm");
            parameters.Add("failhtmfile", "/startwlm/Start_Wlm.htm");

            if (type == LoginType.Off)
            {
                parameters.Add("arg03_LoginType", "_mode_off");
            }
            else if(type == LoginType.Network)
            {
                parameters.Add("arg03_LoginType", "2");
            }
            else
            {
                parameters.Add("arg03_LoginType", "1");
            }
            parameters.Add("arg04_LoginFrom", "_wlm_login");
            parameters.Add("arg05_AccountId", string.Empty);
            parameters.Add("arg06_DomainName", string.Empty);
            return parameters;
        }

        protected override string GetLoginUrl(string url)
        {
            return $"{url}/startwlm/login.cgi";
        }
    }
}
