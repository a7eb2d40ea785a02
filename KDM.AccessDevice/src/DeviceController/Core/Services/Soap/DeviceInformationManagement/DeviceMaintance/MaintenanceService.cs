/*
 * Proxy for a printer's maintenance service. get_service_information sends an empty request, and
 * register_service sends a server URL, access code, description and account to register the
 * printer with a management server. Both calls return only a result code. That code comes from
 * this namespace's own RESULT_CODE_TYPE, which is separate from the enums of the same name in the
 * other service namespaces and lists the HTTP and XMPP error codes.
 */
namespace KDM.AccessDevice.DeviceController.Core.Services.Soap.DeviceInformationManagement.DeviceMaintance
{
    /// <summary>Printer SOAP service: remote-maintenance information and the registration of the printer with a remote
    /// management server (proxy of the printer's service, with its wire names).</summary>
    public class MaintenanceService : SoapServiceClient
    {
        /// <summary>
        /// The built-in URL is only a default; assign Url for the actual device before invoking.
        /// </summary>
        public MaintenanceService()
            : base("http://localhost:9090/ws/device_maintenance")
        {
        }

        public get_service_informationResponse get_service_information(get_service_informationRequest request)
        {
            return Invoke<get_service_informationRequest, get_service_informationResponse>("get_service_information", request);
        }

        public register_serviceResponse register_service(register_serviceRequest request)
        {
            return Invoke<register_serviceRequest, register_serviceResponse>("register_service", request);
        }
    }

    /// <summary>
    /// Serializes as an empty get_service_information element, which is the whole body of this
    /// call.
    /// </summary>
    public class get_service_informationRequest
    {
    }

    public class get_service_informationResponse
    {
        public RESULT_CODE_TYPE result { get; set; }
    }

    /// <summary>
    /// XmlSerializer leaves out string fields that are null, so only the fields that were assigned
    /// reach the printer.
    /// </summary>
    public class register_serviceRequest
    {
        public string server_url { get; set; }
        public string access_code { get; set; }
        public string description { get; set; }
        public string user_name { get; set; }
        public string password { get; set; }
    }

    public class register_serviceResponse
    {
        /// <summary>
        /// Compare result with SUCCESS. A transport failure or a SOAP fault throws in the base
        /// class and never reaches this object.
        /// </summary>
        public RESULT_CODE_TYPE result { get; set; }
    }

    public enum RESULT_CODE_TYPE
    {
        SUCCESS,
        RESULT_CODE_TYPE_CAPABILITY_ERROR,
        RESULT_CODE_TYPE_PRIVACY_MODE_SLEEP,
        RESULT_CODE_TYPE_HTTP_ABORTED,
        RESULT_CODE_TYPE_HTTP_AUTHENTICATION_ERROR,
        RESULT_CODE_TYPE_HTTP_COMMUNICATION_ERROR,
        RESULT_CODE_TYPE_HTTP_INTERNAL_ERROR,
        RESULT_CODE_TYPE_HTTP_INVALID_PARAMETERS,
        RESULT_CODE_TYPE_HTTP_OTHER_ERROR,
        RESULT_CODE_TYPE_HTTP_OUT_OF_RESOURCE,
        RESULT_CODE_TYPE_HTTP_PROCESSING_ERROR,
        RESULT_CODE_TYPE_HTTP_REQUEST_ERROR,
        RESULT_CODE_TYPE_HTTP_RESET_ERROR,
        RESULT_CODE_TYPE_HTTP_SERVER_ERROR,
        RESULT_CODE_TYPE_HTTP_XMPP_LOGIN_ERROR,
        RESULT_CODE_TYPE_INDIVIDUAL_ERROR,
        RESULT_CODE_TYPE_INTERNAL_ERROR,
        RESULT_CODE_TYPE_INVALID_DATATYPE,
        RESULT_CODE_TYPE_NON_REGISTRATION_ERROR,
        RESULT_CODE_TYPE_NOT_SUPPORTED,
        RESULT_CODE_TYPE_XMPP_COMMUNICATION_ERROR,
        RESULT_CODE_TYPE_XMPP_INTERNAL_ERROR,
        RESULT_CODE_TYPE_XMPP_INVALID_PARAMETERS,
        RESULT_CODE_TYPE_XMPP_LOGIN_ERROR,
        RESULT_CODE_TYPE_XMPP_OTHER_ERROR,
        RESULT_CODE_TYPE_XMPP_OUT_OF_RESOURCE,
        RESULT_CODE_TYPE_OVERLAPPED_REGISTRATION
    }
}
