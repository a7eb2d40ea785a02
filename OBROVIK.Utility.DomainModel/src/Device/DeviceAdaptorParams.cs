/*
 * Extends a device's connection parameters with identity fields. The copying constructor takes the
 * listed connection settings from a DeviceConnectionParams one by one and leaves the identity
 * fields unset. A null argument leaves everything at its default.
 */
namespace OBROVIK.Utility.DomainModel.Device
{
    /// <summary>Connection parameters of one stored device together with what identifies it (model, serial, address).</summary>
    public class DeviceAdaptorParams : DeviceConnectionParams
    {
        public DeviceAdaptorParams()
        {
        }

        /// <summary>
        /// The copy goes field by field, so a setting added to DeviceConnectionParams stays at its
        /// default here until a line for it is added.
        /// </summary>
        public DeviceAdaptorParams(DeviceConnectionParams connectionParams)
        {
            // Null is not an error: the result matches what the parameterless constructor gives.
            if (connectionParams == null)
                return;
            TcpPort = connectionParams.TcpPort;
            SnmpTimeout = connectionParams.SnmpTimeout;
            SnmpRetries = connectionParams.SnmpRetries;
            IsUseSSL = connectionParams.IsUseSSL;
            AuthenticationType = connectionParams.AuthenticationType;
            LoginUserName = connectionParams.LoginUserName;
            LoginPassword = connectionParams.LoginPassword;
            CommandCenterPassword = connectionParams.CommandCenterPassword;
            IsUseSnmpv1v2 = connectionParams.IsUseSnmpv1v2;
            IsUseSnmpv3 = connectionParams.IsUseSnmpv3;
            ReadCommunity = connectionParams.ReadCommunity;
            WriteCommunity = connectionParams.WriteCommunity;
            SnmpV3UserName = connectionParams.SnmpV3UserName;
            SnmpV3Password = connectionParams.SnmpV3Password;
            SnmpV3ContextName = connectionParams.SnmpV3ContextName;
            SnmpV3Authentycation = connectionParams.SnmpV3Authentycation;
            SnmpV3AuthentycationMethod = connectionParams.SnmpV3AuthentycationMethod;
            SnmpV3IsEncryption = connectionParams.SnmpV3IsEncryption;
            SnmpV3EncryptionType = connectionParams.SnmpV3EncryptionType;
            IsNewPasswordSet = connectionParams.IsNewPasswordSet;
            SystemFirmwareVersion = connectionParams.SystemFirmwareVersion;
        }

        /// <summary>
        /// The copying constructor fills none of these identity fields; callers set them.
        /// </summary>
        public string BaseModelName { get; set; }

        public string BrandName { get; set; }

        public string IpAddress { get; set; }

        public string ModelName { get; set; }

        public string SerialNumber { get; set; }

        public string MacAddress { get; set; }

        public bool IsIB5xInstalled { get; set; }
    }
}
