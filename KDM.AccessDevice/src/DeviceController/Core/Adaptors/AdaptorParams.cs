/*
 * Gathers the SNMP, SOAP, login, FTP and TCP parameter sets for one device, and builds each set
 * from the same IP address. The address-only constructor leaves each set at its own defaults. The
 * stored-device constructor copies a device record, converts units and maps the record's flags
 * onto the adaptor enums. The sets are plain mutable objects that callers read or replace through
 * the properties.
 */
using System;
using KDM.AccessDevice.DeviceController.Core.Adaptors.Ftp;
using KDM.AccessDevice.DeviceController.Core.Adaptors.Snmp;
using KDM.AccessDevice.DeviceController.Core.Adaptors.Soap;
using KDM.AccessDevice.DeviceController.Core.Adaptors.Tcp;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.DeviceController.Enum;

namespace KDM.AccessDevice.DeviceController.Core.Adaptors
{
    /// <summary>Per-protocol connection parameters of one device.</summary>
    public class AdaptorParams
    {
        public AdaptorParams(string ip)
        {
            AdaptorSnmpParams = new SnmpParams(ip);
            AdaptorSoapParams = new SoapParams(ip);
            AdaptorLoginParams = new LoginParams();
            AdaptorFtpParams = new FtpParams(ip);
            // The TCP port stays 0 here; only the stored-device constructor supplies a port, from
            // the record.
            AdaptorTcpParams = new TcpParams(ip, 0);
        }

        /// <summary>Parameters of a stored device (SNMP timeout in seconds there, in milliseconds here).</summary>
        public AdaptorParams(DeviceAdaptorParams device)
        {
            // device must not be null, because its address is read before anything else.
            string ip = device.IpAddress;
            // The record's timeout is in seconds, so 3 becomes 3000 ms. Level is AuthPriv only
            // when both authentication and encryption are on, and AuthNoPriv when only
            // authentication is on. With authentication off it is NoAuthNoPriv even if encryption
            // is on. IsUseSnmpv1v2 set to false selects V3.
            AdaptorSnmpParams = new SnmpParams(ip)
            {
                ReadCommunity = device.ReadCommunity,
                WriteCommunity = device.WriteCommunity,
                Timeout = (int)TimeSpan.FromSeconds(device.SnmpTimeout).TotalMilliseconds,
                Retry = device.SnmpRetries,
                User = device.SnmpV3UserName,
                Password = device.SnmpV3Password,
                Level = device.SnmpV3Authentycation ? (device.SnmpV3IsEncryption ? SecLevel.AuthPriv : SecLevel.AuthNoPriv) : SecLevel.NoAuthNoPriv,
                Hash = device.SnmpV3AuthentycationMethod,
                Encryption = device.SnmpV3EncryptionType,
                Protocol = device.IsUseSnmpv1v2 ? ProtocolVersion.V1V2 : ProtocolVersion.V3,
                ContextName = device.SnmpV3ContextName
            };
            // SSL selects port 9091 and plain HTTP selects 9090. SoapTimeout takes the record's
            // SnmpTimeout as it is, in seconds, with no conversion.
            AdaptorSoapParams = new SoapParams(ip)
            {
                IsUseSoap = true,
                IsUseSSL = device.IsUseSSL,
                SoapPort = device.IsUseSSL ? 9091 : 9090,
                SoapTimeout = device.SnmpTimeout,
                User = device.LoginUserName,
                Password = device.LoginPassword,
                VersionSystem = device.SystemFirmwareVersion,
                SerialNumber = device.SerialNumber,
                IsIB5xInstalled = device.IsIB5xInstalled
            };
            // The login user name and password are also used as the SOAP user above. Every
            // authentication type other than Device becomes "LocalAuthentication".
            AdaptorLoginParams = new LoginParams
            {
                CommandCenterPassword = device.CommandCenterPassword,
                UserAccessLogin = device.LoginUserName,
                UserAccessPassword = device.LoginPassword,
                AuthenticationMode = device.AuthenticationType == AuthenticateModeValues.Device ? "DeviceSetting" : "LocalAuthentication",
                IsUseDeviceUserInformation = true
            };
            // FTP takes only the address.
            AdaptorFtpParams = new FtpParams(ip);
            AdaptorTcpParams = new TcpParams(ip, device.TcpPort);
        }

        public SnmpParams AdaptorSnmpParams { get; set; }

        public SoapParams AdaptorSoapParams { get; set; }

        public LoginParams AdaptorLoginParams { get; set; }

        public FtpParams AdaptorFtpParams { get; set; }

        public TcpParams AdaptorTcpParams { get; set; }
    }
}
