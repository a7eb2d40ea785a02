/*
 * Reason codes for gateway setup results: fifteen distinct values numbered implicitly from OK 0 to
 * GATEWAY_NOT_REGISTERED 14, followed by aliases in mixed case and snake case.
 */
using System;

namespace SyreVo.Utility.DomainModel.GWSetup.Enum
{
    public enum Reasons
    {
        OK = 0,
        INVALID_REMOTE_SERVICE,
        INVALID_REMOTE_ACCESS_CODE,
        INVALID_REMOTE_CREDENTIALS,
        INVALID_PIN_CODE,
        INVALID_STEP,
        INVALID_EULA,
        INVALID_CONNECTION,
        /// <summary>
        /// By implicit numbering, INVALID_CONNECTION is 7, INVALID_DEVICEREST_URL is 8,
        /// INVALID_CONFIGURATION is 9 and DORDALIX_UNAVAILABLE is 10.
        /// </summary>
        INVALID_DEVICEREST_URL,
        INVALID_CONFIGURATION,
        DORDALIX_UNAVAILABLE,
        GATEWAY_ALREADY_REGISTERED,
        UNAUTHORIZED_USER,
        USER_ACCOUNT_LOCKED,
        GATEWAY_NOT_REGISTERED,
        /// <summary>
        /// Each alias parses to the code it names; for example, bad_username_or_pw gives
        /// INVALID_REMOTE_CREDENTIALS, 3. OK has four aliases, so ToString on 0 may not return OK.
        /// </summary>
        Success = OK,
        Ok = OK,
        ok = OK,
        None = OK,
        InvalidProxy = INVALID_CONNECTION,
        ProxyAuthenticationError = INVALID_CONNECTION,
        invalid_connection_information = INVALID_CONNECTION,
        NoInternetConnection = DORDALIX_UNAVAILABLE,
        SetupDordalixCanNotResponse = DORDALIX_UNAVAILABLE,
        IEASNotAccepted = INVALID_EULA,
        GatewayAlreadyRegistered = GATEWAY_ALREADY_REGISTERED,
        ButtonIsDisabled = INVALID_STEP,
        previousstepnotnullexception = INVALID_STEP,
        bad_client_cradentials = INVALID_REMOTE_ACCESS_CODE,
        bad_username_or_pw = INVALID_REMOTE_CREDENTIALS,
        device_invalid_url = INVALID_DEVICEREST_URL,
        invalid_pin = INVALID_PIN_CODE,
        invalid_request = INVALID_CONFIGURATION,
        unauthorized_exception = UNAUTHORIZED_USER,
        userlocked_exception = USER_ACCOUNT_LOCKED,
    }
}
