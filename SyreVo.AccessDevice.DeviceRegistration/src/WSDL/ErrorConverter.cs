/*
 * Maps result codes from three SOAP services (authentication, device maintenance and device
 * settings) onto DeviceRegistrationError values. The three Convert overloads differ only in
 * parameter type, so the compiler picks one from whichever service's RESULT_CODE_TYPE enum the
 * caller holds. Each overload is a flat switch with a fallback. Unmatched authentication and
 * maintenance codes give Wsdl_UnknownError, and unmatched device-setting codes give
 * Wsdl_Maintenance_InternalError. No success code is listed, so a success value passed in also
 * yields the fallback.
 */
using SyreVo.AccessDevice.DeviceRegistration.Models;
using WSAuthenticationAuthorization = KDM.AccessDevice.DeviceController.Core.Services.Soap.AuthenticationAuthorization;
using WSDeviceMaintance = KDM.AccessDevice.DeviceController.Core.Services.Soap.DeviceInformationManagement.DeviceMaintance;
using WSDeviceSettings = KDM.AccessDevice.DeviceController.Core.Services.Soap.DeviceSettingManagement.DeviceSettings;

namespace SyreVo.AccessDevice.DeviceRegistration.WSDL
{
    /// <summary>
    /// Stateless; the namespace aliases above keep the three same-named RESULT_CODE_TYPE enums
    /// apart.
    /// </summary>
    internal static class ErrorConverter
    {
        /// <summary>
        /// Authentication results map to the Wsdl_Authorization_* family. This overload is internal
        /// while the other two are public, but because the class is internal, all three are
        /// reachable only within the assembly.
        /// </summary>
        internal static DeviceRegistrationError Convert(WSAuthenticationAuthorization.RESULT_CODE_TYPE code)
        {
            switch (code)
            {
                // Password, login-name and existence codes each get a distinct error; EXIST_ERR is
                // reported as InvalidCredentials rather than as a login or password error.
                case WSAuthenticationAuthorization.RESULT_CODE_TYPE.RESULT_CODE_TYPE_INVALID_PASSWORD:
                    return DeviceRegistrationError.Wsdl_Authorization_InvalidPassword;

                case WSAuthenticationAuthorization.RESULT_CODE_TYPE.RESULT_CODE_TYPE_EXIST_ERR:
                    return DeviceRegistrationError.Wsdl_Authorization_InvalidCredentials;

                case WSAuthenticationAuthorization.RESULT_CODE_TYPE.RESULT_CODE_TYPE_INVALID_LOGIN_NAME:
                    return DeviceRegistrationError.Wsdl_Authorization_InvalidLogin;

                case WSAuthenticationAuthorization.RESULT_CODE_TYPE.RESULT_CODE_TYPE_LOCKOUT_NOT0:
                    return DeviceRegistrationError.Wsdl_Authorization_UserLocked;

                // The same code name exists in the maintenance and settings enums, but here it
                // maps to the Authorization variant of DeviceInDeepSleep, so the error family
                // shows which call failed.
                case WSAuthenticationAuthorization.RESULT_CODE_TYPE.RESULT_CODE_TYPE_PRIVACY_MODE_SLEEP:
                    return DeviceRegistrationError.Wsdl_Authorization_DeviceInDeepSleep;

                // A realm mismatch is reported as InvalidDomain, while ERR_INVALID_AUTH_DOMAIN
                // below is reported as InternalError; the two targets are not interchangeable.
                case WSAuthenticationAuthorization.RESULT_CODE_TYPE.RESULT_CODE_TYPE_KERBEROS_MISMATCH_SERVER_REALM:
                    return DeviceRegistrationError.Wsdl_Authorization_InvalidDomain;

                case WSAuthenticationAuthorization.RESULT_CODE_TYPE.RESULT_CODE_TYPE_ERR_INVALID_AUTH_DOMAIN:
                    return DeviceRegistrationError.Wsdl_Authorization_InternalError;

                // LOG_PARAM_NOT_GIVEN is reported as InvalidAuthenticationType.
                case WSAuthenticationAuthorization.RESULT_CODE_TYPE.RESULT_CODE_TYPE_LOG_PARAM_NOT_GIVEN:
                    return DeviceRegistrationError.Wsdl_Authorization_InvalidAuthenticationType;

                // The remaining Kerberos codes split three ways: a missing service key becomes
                // InvalidToken, time skew becomes KerberosSkew, and not supported becomes
                // NotSupported.
                case WSAuthenticationAuthorization.RESULT_CODE_TYPE.RESULT_CODE_TYPE_KERBEROS_MISSING_SERVICE_KEY:
                    return DeviceRegistrationError.Wsdl_Authorization_InvalidToken;

                case WSAuthenticationAuthorization.RESULT_CODE_TYPE.RESULT_CODE_TYPE_KERBEROS_TIMESKEW:
                    return DeviceRegistrationError.Wsdl_Authorization_KerberosSkew;

                case WSAuthenticationAuthorization.RESULT_CODE_TYPE.RESULT_CODE_TYPE_KERBEROS_NOT_SUPPORTED:
                    return DeviceRegistrationError.Wsdl_Authorization_NotSupported;

                case WSAuthenticationAuthorization.RESULT_CODE_TYPE.RESULT_CODE_TYPE_LOG_OUT_OF_SESSION:
                    return DeviceRegistrationError.Wsdl_Authorization_LoginOutOfSession;

                // The two W2K8 password codes stay distinct, as PasswordExpired and
                // PasswordPolicyFailed.
                case WSAuthenticationAuthorization.RESULT_CODE_TYPE.RESULT_CODE_TYPE_W2K8_PASSWORD_EXPIRED:
                    return DeviceRegistrationError.Wsdl_Authorization_PasswordExpired;

                case WSAuthenticationAuthorization.RESULT_CODE_TYPE.RESULT_CODE_TYPE_W2K8_PASSWORD_COMPLEXITY:
                    return DeviceRegistrationError.Wsdl_Authorization_PasswordPolicyFailed;
            }
            // Reached for every code without a case above, including success and any other enum
            // value or cast integer.
            return DeviceRegistrationError.Wsdl_UnknownError;
        }

        /// <summary>
        /// Maintenance results map to the Wsdl_Maintenance_* family, one error per listed code,
        /// with no two codes sharing a target.
        /// </summary>
        public static DeviceRegistrationError Convert(WSDeviceMaintance.RESULT_CODE_TYPE code)
        {
            switch (code)
            {
                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_CAPABILITY_ERROR:
                    return DeviceRegistrationError.Wsdl_Maintenance_CapabilityError;

                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_PRIVACY_MODE_SLEEP:
                    return DeviceRegistrationError.Wsdl_Maintenance_DeviceInDeepSleep;

                // The HTTP codes keep their detail one to one, so a caller can tell aborts,
                // authentication, communication, server and resource failures apart.
                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_HTTP_ABORTED:
                    return DeviceRegistrationError.Wsdl_Maintenance_HttpAborted;

                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_HTTP_AUTHENTICATION_ERROR:
                    return DeviceRegistrationError.Wsdl_Maintenance_HttpAuthentificationError;

                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_HTTP_COMMUNICATION_ERROR:
                    return DeviceRegistrationError.Wsdl_Maintenance_HttpCommunicationError;

                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_HTTP_INTERNAL_ERROR:
                    return DeviceRegistrationError.Wsdl_Maintenance_HttpInternalError;

                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_HTTP_INVALID_PARAMETERS:
                    return DeviceRegistrationError.Wsdl_Maintenance_HttpInvalidParameters;

                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_HTTP_OTHER_ERROR:
                    return DeviceRegistrationError.Wsdl_Maintenance_HttpOtherError;

                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_HTTP_OUT_OF_RESOURCE:
                    return DeviceRegistrationError.Wsdl_Maintenance_HttpOutOfResource;

                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_HTTP_PROCESSING_ERROR:
                    return DeviceRegistrationError.Wsdl_Maintenance_HttpProcessingError;

                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_HTTP_REQUEST_ERROR:
                    return DeviceRegistrationError.Wsdl_Maintenance_HttpRequestError;

                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_HTTP_RESET_ERROR:
                    return DeviceRegistrationError.Wsdl_Maintenance_HttpResetError;

                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_HTTP_SERVER_ERROR:
                    return DeviceRegistrationError.Wsdl_Maintenance_HttpServerError;

                // HTTP_XMPP_LOGIN_ERROR has its own target, separate from XMPP_LOGIN_ERROR further
                // down.
                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_HTTP_XMPP_LOGIN_ERROR:
                    return DeviceRegistrationError.Wsdl_Maintenance_HttpXmppLoginError;

                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_INDIVIDUAL_ERROR:
                    return DeviceRegistrationError.Wsdl_Maintenance_IndividualError;

                // The general INTERNAL_ERROR maps to Wsdl_Maintenance_InternalError, which is also
                // the value the device-settings overload uses as its fallback.
                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_INTERNAL_ERROR:
                    return DeviceRegistrationError.Wsdl_Maintenance_InternalError;

                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_INVALID_DATATYPE:
                    return DeviceRegistrationError.Wsdl_Maintenance_InvalidDataType;

                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_NON_REGISTRATION_ERROR:
                    return DeviceRegistrationError.Wsdl_Maintenance_NonRegistrationError;

                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_NOT_SUPPORTED:
                    return DeviceRegistrationError.Wsdl_Maintenance_NotSupported;

                // The XMPP codes mirror the HTTP group with Xmpp-prefixed targets. The
                // invalid-parameters and out-of-resource targets end in Error here but not in the
                // HTTP group, which matters when searching for them by name.
                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_XMPP_COMMUNICATION_ERROR:
                    return DeviceRegistrationError.Wsdl_Maintenance_XmppCommunicationError;

                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_XMPP_INTERNAL_ERROR:
                    return DeviceRegistrationError.Wsdl_Maintenance_XmppInternalError;

                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_XMPP_INVALID_PARAMETERS:
                    return DeviceRegistrationError.Wsdl_Maintenance_XmppInvalidParametersError;

                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_XMPP_LOGIN_ERROR:
                    return DeviceRegistrationError.Wsdl_Maintenance_XmppLoginError;

                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_XMPP_OTHER_ERROR:
                    return DeviceRegistrationError.Wsdl_Maintenance_XmppOtherError;

                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_XMPP_OUT_OF_RESOURCE:
                    return DeviceRegistrationError.Wsdl_Maintenance_XmppOutOfResourceError;

                // This case is matched by value like the others, so its position in the switch has
                // no effect.
                case WSDeviceMaintance.RESULT_CODE_TYPE.RESULT_CODE_TYPE_OVERLAPPED_REGISTRATION:
                    return DeviceRegistrationError.Wsdl_Maintenance_OverlappedRegistration;
            }
            // Unlisted maintenance codes, success included, fall to the same Wsdl_UnknownError as
            // unlisted authentication codes.
            return DeviceRegistrationError.Wsdl_UnknownError;
        }

        /// <summary>
        /// Device-setting results reuse the Wsdl_Maintenance_* errors, so callers see the same
        /// values as they do for maintenance calls.
        /// </summary>
        public static DeviceRegistrationError Convert(WSDeviceSettings.RESULT_CODE_TYPE result)
        {
            switch (result)
            {
                // ALREADY_ON is folded into CapabilityError; once converted, it cannot be told
                // apart from CAPABILITY_ERROR.
                case WSDeviceSettings.RESULT_CODE_TYPE.RESULT_CODE_TYPE_CAPABILITY_ERROR:
                case WSDeviceSettings.RESULT_CODE_TYPE.RESULT_CODE_TYPE_ALREADY_ON:
                    return DeviceRegistrationError.Wsdl_Maintenance_CapabilityError;

                // PERMISSION_DENIED is likewise reported as NotSupported and becomes
                // indistinguishable from NOT_SUPPORTED.
                case WSDeviceSettings.RESULT_CODE_TYPE.RESULT_CODE_TYPE_NOT_SUPPORTED:
                case WSDeviceSettings.RESULT_CODE_TYPE.RESULT_CODE_TYPE_PERMISSION_DENIED:
                    return DeviceRegistrationError.Wsdl_Maintenance_NotSupported;

                // DATATYPE_ERROR here and INVALID_DATATYPE in the maintenance enum both end as
                // InvalidDataType.
                case WSDeviceSettings.RESULT_CODE_TYPE.RESULT_CODE_TYPE_DATATYPE_ERROR:
                    return DeviceRegistrationError.Wsdl_Maintenance_InvalidDataType;

                case WSDeviceSettings.RESULT_CODE_TYPE.RESULT_CODE_TYPE_INDIVIDUAL_ERROR:
                    return DeviceRegistrationError.Wsdl_Maintenance_IndividualError;

                // Deep sleep here gives the Maintenance variant, not the Authorization one.
                case WSDeviceSettings.RESULT_CODE_TYPE.RESULT_CODE_TYPE_PRIVACY_MODE_SLEEP:
                    return DeviceRegistrationError.Wsdl_Maintenance_DeviceInDeepSleep;
            }
            // This fallback differs from the other overloads: unlisted codes give
            // Wsdl_Maintenance_InternalError instead of Wsdl_UnknownError. Example: passing
            // RESULT_CODE_TYPE_SUCCESS returns Wsdl_Maintenance_InternalError.
            return DeviceRegistrationError.Wsdl_Maintenance_InternalError;
        }

    }
}
