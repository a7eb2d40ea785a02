/*
 * Proxy for a printer session service. login_system sends a user id and password and gets back a
 * result code and a session token; logout_system takes that token back to end the session. The
 * request and response classes use the service's element names, so XmlSerializer maps them one to
 * one. Every call goes through the base class's synchronous envelope exchange.
 */
using System.Xml.Serialization;

namespace KDM.AccessDevice.DeviceController.Core.Services.Soap.AuthenticationAuthorization
{
    /// <summary>Printer SOAP service: log in and out of a session (proxy of the printer's service, with its wire names).</summary>
    public class AuthenticationAuthorizationService : SoapServiceClient
    {
        /// <summary>
        /// The built-in URL is only a default; set Url to the device's service address before
        /// calling.
        /// </summary>
        public AuthenticationAuthorizationService()
            : base("http://localhost:9090/ws/authentication_authorization")
        {
        }

        public login_systemResponse login_system(login_systemRequest request)
        {
            // The operation name becomes both the root element of the request body and the end of
            // the SOAPAction header.
            return Invoke<login_systemRequest, login_systemResponse>("login_system", request);
        }

        public logout_systemResponse logout_system(logout_systemRequest request)
        {
            return Invoke<logout_systemRequest, logout_systemResponse>("logout_system", request);
        }
    }

    public class login_systemRequest
    {
        public string userid { get; set; }
        public string password { get; set; }
        public AUTHENTICATION_TYPE authentication_method { get; set; }
        /// <summary>
        /// An enum always holds a value, so XmlSerializer writes authentication_method only when
        /// this flag is true; if the flag stays false the element is left out.
        /// </summary>
        [XmlIgnore]
        public bool authentication_methodSpecified { get; set; }
    }

    public class login_systemResponse
    {
        public RESULT_CODE_TYPE result { get; set; }
        /// <summary>
        /// Its token string is what logout_system expects back, and it can be assigned to a
        /// client's UserToken to send it in the header.
        /// </summary>
        public USERTOKEN_ENTRY usertoken { get; set; }
    }

    public class logout_systemRequest
    {
        public USERTOKEN_ENTRY usertoken { get; set; }
    }

    public class logout_systemResponse
    {
        public RESULT_CODE_TYPE result { get; set; }
    }

    public class USERTOKEN_ENTRY
    {
        public string token { get; set; }
    }

    public enum AUTHENTICATION_TYPE
    {
        PASSWORD
    }

    public enum RESULT_CODE_TYPE
    {
        /// <summary>
        /// XmlSerializer matches these members by name. SUCCESS is the zero value, so result also
        /// holds SUCCESS when the response has no result element.
        /// </summary>
        SUCCESS,
        RESULT_CODE_TYPE_INVALID_PASSWORD,
        RESULT_CODE_TYPE_EXIST_ERR,
        RESULT_CODE_TYPE_INVALID_LOGIN_NAME,
        RESULT_CODE_TYPE_LOCKOUT_NOT0,
        RESULT_CODE_TYPE_PRIVACY_MODE_SLEEP,
        RESULT_CODE_TYPE_KERBEROS_MISMATCH_SERVER_REALM,
        RESULT_CODE_TYPE_ERR_INVALID_AUTH_DOMAIN,
        RESULT_CODE_TYPE_LOG_PARAM_NOT_GIVEN,
        RESULT_CODE_TYPE_KERBEROS_MISSING_SERVICE_KEY,
        RESULT_CODE_TYPE_KERBEROS_TIMESKEW,
        RESULT_CODE_TYPE_KERBEROS_NOT_SUPPORTED,
        RESULT_CODE_TYPE_LOG_OUT_OF_SESSION,
        RESULT_CODE_TYPE_W2K8_PASSWORD_EXPIRED,
        RESULT_CODE_TYPE_W2K8_PASSWORD_COMPLEXITY
    }
}
