/*
 * Translates the failure codes raised by device registration into the operation statuses reported
 * to the task manager. One static dictionary holds the pairs. It is built once, when the class is
 * first used, and ToOperationStatusInfo only reads it, falling back to a fixed status for any code
 * the table lacks. Several codes share a status, so the mapping is many-to-one and cannot be
 * reversed. The WSDL registration service below calls it as the last step of its
 * DeviceRegistrationException handler, so its result becomes the return value for most
 * registration failures.
 */
namespace SyreVo.Worker.EvriZa.Services.Helpers
{
    using System.Collections.Generic;

    using OBROVIK.Utility.DomainModel.TaskManager.Enum;

    using SyreVo.AccessDevice.DeviceRegistration.Models;

    /// <summary>
    /// Provides a set of extensions for <see cref="DeviceRegistrationError"/>
    /// </summary>
    internal static class DeviceRegistrationErrorExtentions
    {
        #region Public Methods

        /// <summary>
        /// provides conversion between registration errors and operation status
        /// </summary>
        /// <param name="registrationError">
        /// registration error
        /// </param>
        /// <returns>
        /// operation result (enum) corresponding to the registration error
        /// </returns>
        public static OperationStatusInfo ToOperationStatusInfo(
            this DeviceRegistrationError registrationError)
        {
            // Tests membership in the static table before reading from it. Any
            // DeviceRegistrationError value that is not listed goes to the fallback below,
            // including an integer cast to the enum outside its named members. Without this test,
            // the dictionary indexer would throw KeyNotFoundException instead. The table is filled
            // by the Add calls of a collection initializer, so listing one error twice would make
            // type initialization throw on first use. Every call would then fail with
            // TypeInitializationException.
            if (_registrationErrorToOperationResultMapping.ContainsKey(registrationError))
            {
                // Returns the mapped status, which distinct errors can share. For example,
                // NetworkProblem, ConnectionTimeout and ServerUrlIsMissing all yield
                // DeviceErrorGettingResponse. TooManyGateways and TooManyDeviceIdParameters both
                // yield OperationGatewayAlreadyConnected, and TooManyParameters shares
                // OperationIncorrectDataProvided with the not-use-proxy-domains error. A caller
                // therefore cannot tell from the result which error occurred.
                // RegistrationRejectedByAdministrator and ConnectionTimeoutShort both report
                // OperationDeviceIsOffline, which is the same status the registration service
                // returns on its own when a device is found offline.
                return _registrationErrorToOperationResultMapping[registrationError];
            }

            // Fallback for errors the table lacks. It is the same status the table already gives
            // UnknownError, HttpError, UnknownHttpError, CommunicationCanceled, DuplicateParameter
            // and several others. Removing one of those UnknownDeviceError entries therefore
            // leaves its result unchanged. An enum member with no entry, for instance one added to
            // DeviceRegistrationError later, reports UnknownDeviceError until a pair is added for
            // it. Entries that map to a specific status, such as IncorrectProxyPassword to
            // OperationIncorrectProxyPassword, lose that detail if removed, because they too would
            // drop to this line.
            return OperationStatusInfo.UnknownDeviceError;
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// provides a mapping between registration errors and operation resuls
        /// </summary>
        private static readonly Dictionary<DeviceRegistrationError, OperationStatusInfo> _registrationErrorToOperationResultMapping
            = new Dictionary<DeviceRegistrationError, OperationStatusInfo>
                  {
                       // RegistrationRejectedByAdministrator
                       { DeviceRegistrationError.RegistrationRejectedByAdministrator, OperationStatusInfo.OperationDeviceIsOffline },

                       // HttpError
                       { DeviceRegistrationError.HttpError, OperationStatusInfo.UnknownDeviceError },

                       // ResourceNotFound
                       { DeviceRegistrationError.ResourceNotFound, OperationStatusInfo.DeviceDataIncorrect },

                       // UnknownHttpError
                       { DeviceRegistrationError.UnknownHttpError, OperationStatusInfo.UnknownDeviceError },

                       // NetworkProblem
                       { DeviceRegistrationError.NetworkProblem, OperationStatusInfo.DeviceErrorGettingResponse },

                       // TooManyGateways
                       { DeviceRegistrationError.TooManyGateways, OperationStatusInfo.OperationGatewayAlreadyConnected },

                       // ResponseNotContainXmlData
                       { DeviceRegistrationError.ResponseNotContainXmlData, OperationStatusInfo.OperationErrorRegistrationDA },

                       // ResponseUrlContainsFragment
                       { DeviceRegistrationError.ResponseUrlContainsFragment, OperationStatusInfo.OperationWsdResponseUrlContainsFragment },

                       // ResponseQueryNotContainResult
                       { DeviceRegistrationError.ResponseQueryNotContainResult, OperationStatusInfo.OperationWsdResponseQueryNotContainResult },

                       // EmptyResponseQuery
                       { DeviceRegistrationError.EmptyResponseQuery, OperationStatusInfo.OperationWsdEmptyResponseQuery },

                       // IncorrectResponseParameter
                       { DeviceRegistrationError.IncorrectResponseParameter, OperationStatusInfo.OperationWsdIncorrectResponseParameter },

                       // IncorrectResponsePath
                       { DeviceRegistrationError.IncorrectResponsePath, OperationStatusInfo.OperationWsdIncorrectResponsePath },

                       // ResponseDataInvalidFormat
                       { DeviceRegistrationError.ResponseDataInvalidFormat, OperationStatusInfo.OperationWsdResponseDataInvalidFormat },

                       // ResponseUrlContainsQueryString
                       { DeviceRegistrationError.ResponseUrlContainsQueryString, OperationStatusInfo.OperationWsdResponseUrlContainsQuery },

                       // UnknownIpProcAddParameter
                       { DeviceRegistrationError.UnknownIpProcAddParameter, OperationStatusInfo.OperationWsdUnknownIpProcAddr },

                       // MissingIpProcAddParameter
                       { DeviceRegistrationError.MissingIpProcAddParameter, OperationStatusInfo.OperationWsdMissingIpProcAddr },

                       // IncorrectIpVersionParameterValue
                       { DeviceRegistrationError.IncorrectIpVersionParameterValue, OperationStatusInfo.OperationWsdIncorrectIpVersion },

                       // TooManyIpProcAddParameters
                       { DeviceRegistrationError.TooManyIpProcAddParameters, OperationStatusInfo.OperationWsdTooManyIpProcAddrParams },

                       // IncorrectServerParameters
                       { DeviceRegistrationError.IncorrectServerParameters, OperationStatusInfo.OperationWsdIncorrectServerParameters },

                       // InvalidIpProcAddPort
                       { DeviceRegistrationError.InvalidIpProcAddPort, OperationStatusInfo.OperationWsdInvalidIpProcAddrPort },

                       // EndpointUrlIsIncorrect
                       { DeviceRegistrationError.EndpointUrlIsIncorrect, OperationStatusInfo.OperationWsdIncorrectEndpointUrl },

                       // WrongResponseHostname
                       { DeviceRegistrationError.WrongResponseHostname, OperationStatusInfo.OperationWsdWrongResponseHostName },

                       // UnknownServerHostParameter
                       { DeviceRegistrationError.UnknownServerHostParameter, OperationStatusInfo.UnknownDeviceError },

                       // TooManyServerHosts
                       { DeviceRegistrationError.TooManyServerHosts, OperationStatusInfo.OperationTooManyServerHosts },

                       // ServerHostListContainsIncorrectHost
                       { DeviceRegistrationError.ServerHostListContainsIncorrectHost, OperationStatusInfo.OperationServerHostListContainsIncorrectHost },

                       // IncorrectServerHostParameter
                       { DeviceRegistrationError.IncorrectServerHostParameter, OperationStatusInfo.OperationIncorrectServerHostParameter },

                       // ServerHostParameterIsUsed
                       { DeviceRegistrationError.ServerHostParameterIsUsed, OperationStatusInfo.OperationServerHostParameterIsUsed },

                       // IncorrectSchemaForServerGroup
                       { DeviceRegistrationError.IncorrectSchemaForServerGroup, OperationStatusInfo.OperationIncorrectSchemaForServerGroup },

                       // ServerGroupIsNotReady
                       { DeviceRegistrationError.ServerGroupIsNotReady, OperationStatusInfo.OperationServerGroupIsNotReady },

                       // ForbiddenServerGroupName
                       { DeviceRegistrationError.ForbiddenServerGroupName, OperationStatusInfo.OperationForbiddenServerGroupName },

                       // IncorrectPort
                       { DeviceRegistrationError.IncorrectPort, OperationStatusInfo.OperationIncorrectPort },

                       // ServerGroupReassigmentFailed
                       { DeviceRegistrationError.ServerGroupReassigmentFailed, OperationStatusInfo.OperationServerGroupReassigmentFailed },

                       // MissingServerHostParameter
                       { DeviceRegistrationError.MissingServerHostParameter, OperationStatusInfo.OperationMissingServerHostParameter },

                       // IncorrectProxyUsername
                       { DeviceRegistrationError.IncorrectProxyUsername, OperationStatusInfo.OperationIncorrectProxyUsername },

                       // IncorrectProxyPassword
                       { DeviceRegistrationError.IncorrectProxyPassword, OperationStatusInfo.OperationIncorrectProxyPassword },

                       // TooManyNotUseProxyDomains
                       { DeviceRegistrationError.TooManyNotUseProxyDomains, OperationStatusInfo.OperationTooManyNotUseProxyDomains },

                       // NotUseProxyDomainsParameterConainsIncorrectValue
                       { DeviceRegistrationError.NotUseProxyDomainsParameterConainsIncorrectValue, OperationStatusInfo.OperationIncorrectDataProvided },

                       // ProxyServerUsernameOrPasswordMissing
                       { DeviceRegistrationError.ProxyServerUsernameOrPasswordMissing, OperationStatusInfo.OperationProxyServerUsernameOrPasswordMissing },

                       // ProxyServerPasswordMissing
                       { DeviceRegistrationError.ProxyServerPasswordMissing, OperationStatusInfo.OperationProxyServerPasswordMissing },

                       // ProxyServerUsernameMissing
                       { DeviceRegistrationError.ProxyServerUsernameMissing, OperationStatusInfo.OperationProxyServerUsernameMissing },

                       // ProxyServerIsNotAccessible
                       { DeviceRegistrationError.ProxyServerIsNotAccessible, OperationStatusInfo.OperationProxyServerIsNotAccessible },

                       // InvalidEnableCRAMChallengeResponseParameter
                       { DeviceRegistrationError.InvalidEnableCRAMChallengeResponseParameter, OperationStatusInfo.OperationInvalidEnableCramParameter },

                       // RegistrationModeNotSupported
                       { DeviceRegistrationError.RegistrationModeNotSupported, OperationStatusInfo.OperationGatewayRegistrationNotSupportedDA },

                       // InvalidExtendedRegistrationParameter
                       { DeviceRegistrationError.InvalidExtendedRegistrationParameter, OperationStatusInfo.OperationInvalidExtendedRegistrationParameter },

                       // InvalidJVersionParameterFormat
                       { DeviceRegistrationError.InvalidJVersionParameterFormat, OperationStatusInfo.OperationInvalidJVersionParameterFormat },

                       // TooManyParameters
                       { DeviceRegistrationError.TooManyParameters, OperationStatusInfo.OperationIncorrectDataProvided },

                       // UnknownRegistrationParameter
                       { DeviceRegistrationError.UnknownRegistrationParameter, OperationStatusInfo.OperationUnknownRegistrationParameter },

                       // SyntaxError
                       { DeviceRegistrationError.SyntaxError, OperationStatusInfo.OperationRegistrationSyntaxError },

                       // ErrorReadingResponse
                       { DeviceRegistrationError.ErrorReadingResponse, OperationStatusInfo.DeviceDataIncorrect },

                       // UpdatePhoneHomeInformationTimeoutFailed
                       { DeviceRegistrationError.UpdatePhoneHomeInformationTimeoutFailed, OperationStatusInfo.UnknownDeviceError },

                       // ConnectionTimeout
                       { DeviceRegistrationError.ConnectionTimeout, OperationStatusInfo.DeviceErrorGettingResponse },

                       // UnknownUnhandledException
                       { DeviceRegistrationError.UnknownUnhandledException, OperationStatusInfo.UnknownDeviceError },

                       // UnknownError
                       { DeviceRegistrationError.UnknownError, OperationStatusInfo.UnknownDeviceError },

                       // CommunicationCanceled
                       { DeviceRegistrationError.CommunicationCanceled, OperationStatusInfo.UnknownDeviceError },

                       // ErrorPerformingHttpsRequest
                       { DeviceRegistrationError.ErrorPerformingHttpsRequest, OperationStatusInfo.OperationErrorRegistrationDA },

                       // ServerTrustFailure
                       { DeviceRegistrationError.ServerTrustFailure, OperationStatusInfo.DeviceDataIncorrect },

                       // ResponseDataProcessFailure
                       { DeviceRegistrationError.ResponseDataProcessFailure, OperationStatusInfo.UnknownDeviceError },

                       // TooManyDeviceIdParameters
                       { DeviceRegistrationError.TooManyDeviceIdParameters, OperationStatusInfo.OperationGatewayAlreadyConnected },

                       // InvalidDeviceIdParameterFormat
                       { DeviceRegistrationError.InvalidDeviceIdParameterFormat, OperationStatusInfo.UnknownDeviceError },

                       // ConnectionTimeoutShort
                       { DeviceRegistrationError.ConnectionTimeoutShort, OperationStatusInfo.OperationDeviceIsOffline },

                       // JustInformatonResponse
                       { DeviceRegistrationError.JustInformatonResponse, OperationStatusInfo.UnknownDeviceError },

                       // ResponseDataTimestampValidationFail
                       { DeviceRegistrationError.ResponseDataTimestampValidationFail, OperationStatusInfo.UnknownDeviceError },

                       // UnknownErrorWhileParseRequestData
                       { DeviceRegistrationError.UnknownErrorWhileParseRequestData, OperationStatusInfo.UnknownDeviceError },

                       // DuplicateParameter
                       { DeviceRegistrationError.DuplicateParameter, OperationStatusInfo.UnknownDeviceError },

                       // ServerUrlIsMissing
                       { DeviceRegistrationError.ServerUrlIsMissing, OperationStatusInfo.DeviceErrorGettingResponse }
                  };

        #endregion
    }
}
