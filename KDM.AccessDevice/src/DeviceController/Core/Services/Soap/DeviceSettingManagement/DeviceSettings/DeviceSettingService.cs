/*
 * Proxy for a printer's setting service, covering the remote-maintenance system setting and the
 * HTTP proxy network setting. Each get or set names its setting group with a type enum and carries
 * the values in an entry tree: the system setting leads to remote maintenance, and the network
 * setting leads to the HTTP proxy with its auto-configuration script and proxy accounts. The
 * interface exposes only the three network operations, so code that holds an IDeviceSettingService
 * cannot reach the system-setting calls. Optional value-type fields come with Specified flags that
 * decide whether XmlSerializer writes them, so a set request can leave out any field the caller
 * does not mark.
 */
using System.Xml.Serialization;

namespace KDM.AccessDevice.DeviceController.Core.Services.Soap.DeviceSettingManagement.DeviceSettings
{
    public interface IDeviceSettingService
    {
        set_network_settingResponse set_network_setting(set_network_settingRequest request);

        get_network_settingResponse get_network_setting(get_network_settingRequest request);

        get_network_setting_capabilityResponse get_network_setting_capability(get_network_setting_capabilityRequest request);
    }

    /// <summary>Printer SOAP service: system (remote maintenance) and network (HTTP proxy) settings (proxy of the
    /// printer's service, with its wire names).</summary>
    public class DeviceSettingService : SoapServiceClient, IDeviceSettingService
    {
        /// <summary>
        /// The built-in URL is only a default; point Url at the device before calling.
        /// </summary>
        public DeviceSettingService()
            : base("http://localhost:9090/ws/device_setting")
        {
        }

        /// <summary>
        /// REMOTE_MAINTENANCE is the only system type, so type and
        /// information.remote_maintenance_setting always describe the same group.
        /// </summary>
        public set_system_settingResponse set_system_setting(set_system_settingRequest request)
        {
            return Invoke<set_system_settingRequest, set_system_settingResponse>("set_system_setting", request);
        }

        public get_system_settingResponse get_system_setting(get_system_settingRequest request)
        {
            return Invoke<get_system_settingRequest, get_system_settingResponse>("get_system_setting", request);
        }

        /// <summary>
        /// NETWORK_SETTING_ENTRY_TYPE has only the HTTP proxy member, so information.http_proxy is
        /// the part that gets sent.
        /// </summary>
        public set_network_settingResponse set_network_setting(set_network_settingRequest request)
        {
            return Invoke<set_network_settingRequest, set_network_settingResponse>("set_network_setting", request);
        }

        public get_network_settingResponse get_network_setting(get_network_settingRequest request)
        {
            return Invoke<get_network_settingRequest, get_network_settingResponse>("get_network_setting", request);
        }

        public get_network_setting_capabilityResponse get_network_setting_capability(get_network_setting_capabilityRequest request)
        {
            // The response class holds only a result code, so no capability values are read back
            // from this call.
            return Invoke<get_network_setting_capabilityRequest, get_network_setting_capabilityResponse>("get_network_setting_capability", request);
        }
    }

    public class set_system_settingRequest
    {
        public SYSTEM_SETTING_ENTRY_TYPE type { get; set; }
        public SYSTEM_SETTING_ENTRY information { get; set; }
    }

    public class set_system_settingResponse
    {
        public RESULT_CODE_TYPE result { get; set; }
    }

    public class get_system_settingRequest
    {
        public SYSTEM_SETTING_ENTRY_TYPE type { get; set; }
    }

    public class get_system_settingResponse
    {
        public RESULT_CODE_TYPE result { get; set; }
        public SYSTEM_SETTING_ENTRY information { get; set; }
    }

    public class set_network_settingRequest
    {
        public NETWORK_SETTING_ENTRY_TYPE type { get; set; }
        public NETWORK_SETTING_ENTRY information { get; set; }
    }

    public class set_network_settingResponse
    {
        public RESULT_CODE_TYPE result { get; set; }
    }

    public class get_network_settingRequest
    {
        public NETWORK_SETTING_ENTRY_TYPE type { get; set; }
    }

    public class get_network_settingResponse
    {
        public RESULT_CODE_TYPE result { get; set; }
        public NETWORK_SETTING_ENTRY information { get; set; }
    }

    public class get_network_setting_capabilityRequest
    {
        public NETWORK_SETTING_ENTRY_TYPE type { get; set; }
    }

    public class get_network_setting_capabilityResponse
    {
        public RESULT_CODE_TYPE result { get; set; }
    }

    public class SYSTEM_SETTING_ENTRY
    {
        public REMOTE_MAINTENANCE_SETTING_ENTRY remote_maintenance_setting { get; set; }
    }

    public class REMOTE_MAINTENANCE_SETTING_ENTRY
    {
        public ON_OFF_TYPE remote_maintenance_mode { get; set; }
        /// <summary>
        /// remote_maintenance_mode is left out of the request unless this flag is true, even when
        /// the mode has been assigned. When a response is read, XmlSerializer sets the flag to true
        /// if the element was present.
        /// </summary>
        [XmlIgnore]
        public bool remote_maintenance_modeSpecified { get; set; }
        public REMOTE_MAINTENANCE_CONNECT_TYPE connect_mode { get; set; }
        [XmlIgnore]
        public bool connect_modeSpecified { get; set; }
    }

    public class NETWORK_SETTING_ENTRY
    {
        public HTTP_PROXY_ENTRY http_proxy { get; set; }
    }

    public class HTTP_PROXY_ENTRY
    {
        public PROXY_MODE_TYPE proxy_mode { get; set; }
        [XmlIgnore]
        public bool proxy_modeSpecified { get; set; }
        public string proxy_server_name_http { get; set; }
        /// <summary>
        /// The port numbers are ints and are written only when their Specified flags are true. The
        /// server names are strings and are left out only when null.
        /// </summary>
        public int proxy_port_number_http { get; set; }
        [XmlIgnore]
        public bool proxy_port_number_httpSpecified { get; set; }
        public string proxy_server_name_ssl { get; set; }
        public int proxy_port_number_ssl { get; set; }
        [XmlIgnore]
        public bool proxy_port_number_sslSpecified { get; set; }
        public string not_use_proxy { get; set; }
        public PROXY_AUTO_CONFIGURATION_SCRIPT_ENTRY proxy_auto_configuration_script { get; set; }
        public ON_OFF_TYPE proxy_auto_detect_setting { get; set; }
        [XmlIgnore]
        public bool proxy_auto_detect_settingSpecified { get; set; }
        /// <summary>
        /// XmlElement writes each account as a repeated proxy_account element directly inside
        /// http_proxy, with no wrapping array element. The empty default array means no account
        /// element is written until entries are added.
        /// </summary>
        [XmlElement("proxy_account")]
        public PROXY_ACCOUNT_ENTRY[] proxy_account { get; set; } = new PROXY_ACCOUNT_ENTRY[0];
    }

    public class PROXY_AUTO_CONFIGURATION_SCRIPT_ENTRY
    {
        public ON_OFF_TYPE script_enable { get; set; }
        [XmlIgnore]
        public bool script_enableSpecified { get; set; }
    }

    public class PROXY_ACCOUNT_ENTRY
    {
        public SERVICE_TYPE service_type { get; set; }
        [XmlIgnore]
        public bool service_typeSpecified { get; set; }
        public string user_name { get; set; }
        public string password { get; set; }
    }

    public enum SYSTEM_SETTING_ENTRY_TYPE
    {
        REMOTE_MAINTENANCE
    }

    public enum NETWORK_SETTING_ENTRY_TYPE
    {
        NETWORK_SETTING_ENTRY_TYPE_HTTP_PROXY
    }

    public enum REMOTE_MAINTENANCE_CONNECT_TYPE
    {
        REMOTE_MAINTENANCE_CONNECT_TYPE_HTTPS,
        REMOTE_MAINTENANCE_CONNECT_TYPE_XMPP
    }

    public enum ON_OFF_TYPE
    {
        OFF,
        ON,
        /// <summary>
        /// Alias of OFF with the same numeric value 0, so the two names compare equal.
        /// </summary>
        ON_OFF_TYPE_OFF = OFF
    }

    public enum SERVICE_TYPE
    {
        SERVICE_TYPE_HTTP
    }

    public enum PROXY_MODE_TYPE
    {
        PROXY_MODE_TYPE_OFF,
        PROXY_MODE_TYPE_MAN_HTTP,
        PROXY_MODE_TYPE_MAN_SSL
    }

    public enum RESULT_CODE_TYPE
    {
        SUCCESS,
        /// <summary>
        /// Alias of SUCCESS with value 0. The next member has no initializer, so it takes the
        /// previous value plus one and CAPABILITY_ERROR is 1; the alias does not shift the
        /// numbering.
        /// </summary>
        RESULT_CODE_TYPE_SUCCESS = SUCCESS,
        RESULT_CODE_TYPE_CAPABILITY_ERROR,
        RESULT_CODE_TYPE_ALREADY_ON,
        RESULT_CODE_TYPE_NOT_SUPPORTED,
        RESULT_CODE_TYPE_PERMISSION_DENIED,
        RESULT_CODE_TYPE_DATATYPE_ERROR,
        RESULT_CODE_TYPE_INDIVIDUAL_ERROR,
        RESULT_CODE_TYPE_PRIVACY_MODE_SLEEP
    }
}
