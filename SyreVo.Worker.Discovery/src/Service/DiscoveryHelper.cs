/*
 * Converts stored device connection settings into the adaptor parameter objects and key/value
 * table used to reach a device, and derives device identifiers and IP orderings.
 * ConnectionParamsToAdaptorParams assembles SNMP, SOAP, login, FTP and TCP settings for one
 * address from the builder methods below. CommunicationSettingsToTargetInfo produces the same SNMP
 * values as a Hashtable keyed by string names. GenerateDeviceId chooses between a serial-based and
 * a MAC-based identifier and formats it through MakeMOID. The IP helpers map IPv4 addresses to
 * integers so they can be ordered. All members are static, and no state is shared between calls.
 */
using KDM.AccessDevice.DeviceController.Core.Adaptors;
using KDM.AccessDevice.DeviceController.Core.Adaptors.Ftp;
using KDM.AccessDevice.DeviceController.Core.Adaptors.Snmp;
using KDM.AccessDevice.DeviceController.Core.Adaptors.Soap;
using KDM.AccessDevice.DeviceController.Core.Adaptors.Tcp;
using OBROVIK.Utility.DomainModel.DeviceController.Enum;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;
using System;
using System.Collections;
using System.Net;
using System.Text;

namespace SyreVo.Worker.Discovery.Service
{
    internal static class DiscoveryHelper
    {
        /// <summary>
        /// IsJalrovik upper-cases its input before comparing, so "jalrovik" and "Jalrovik" both
        /// match.
        /// </summary>
        private const string JALROVIK_BRANDNAME = "JALROVIK";

        /// <summary>
        /// Every nested parameter object is built from the same ipAddress.ToString() value, so all
        /// protocols point at one host.
        /// </summary>
        public static AdaptorParams ConnectionParamsToAdaptorParams(this DeviceConnectionParams connectionParams, IPAddress ipAddress)
        {
            return new AdaptorParams(ipAddress.ToString())
            {
                AdaptorSnmpParams = GetSnmpParams(connectionParams, ipAddress),
                AdaptorSoapParams = GetSoapParams(connectionParams, ipAddress),
                AdaptorLoginParams = GetLoginParams(connectionParams, ipAddress),
                AdaptorFtpParams = new FtpParams(ipAddress.ToString()),
                AdaptorTcpParams = new TcpParams(ipAddress.ToString(), connectionParams.TcpPort)
            };
        }

        /// <summary>
        /// Hashtable.Add throws on a duplicate key, and each key here is added once. Values stay
        /// untyped, so readers must cast them back, e.g. "snmp-timeout" to int.
        /// </summary>
        public static Hashtable CommunicationSettingsToTargetInfo(this DeviceConnectionParams communicationSettings, IPAddress ipAddress)
        {
            var target = new Hashtable();
            // SnmpTimeout is taken as seconds and converted to whole milliseconds. For example, 5
            // becomes 5000, and any fraction of a millisecond is truncated by the cast.
            var snmpTimeout = (int)TimeSpan.FromSeconds(communicationSettings.SnmpTimeout).TotalMilliseconds;

            target.Add("address", ipAddress.ToString());
            target.Add("snmp-version", communicationSettings.IsUseSnmpv1v2 ? ProtocolVersion.V1V2 : ProtocolVersion.V3);
            target.Add("snmp-timeout", snmpTimeout);
            target.Add("snmp-retry", communicationSettings.SnmpRetries);
            target.Add("snmp-readcomm", communicationSettings.ReadCommunity);
            target.Add("snmp-writecomm", communicationSettings.WriteCommunity);

            // With authentication off the level is noAuthNoPriv whatever the encryption flag says.
            // With authentication on, encryption selects authPriv, otherwise authNoPriv.
            var secLevel = communicationSettings.SnmpV3Authentycation ?
                            (communicationSettings.SnmpV3IsEncryption ? SecLevel.authPriv : SecLevel.authNoPriv)
                            :
                            SecLevel.noAuthNoPriv;

            target.Add("snmp-v3-level", secLevel);

            target.Add("snmp-v3-usr", communicationSettings.SnmpV3UserName);
            target.Add("snmp-v3-pwd", communicationSettings.SnmpV3Password);
            target.Add("snmp-v3-hash", communicationSettings.SnmpV3AuthentycationMethod);
            target.Add("snmp-v3-encryption", communicationSettings.SnmpV3EncryptionType);
            target.Add("snmp-v3-context", communicationSettings.SnmpV3ContextName);

            return target;
        }

        public static bool IsJalrovik(this string brandName)
        {
            // Null or blank names return false before ToUpper is reached.
            return !string.IsNullOrWhiteSpace(brandName) && brandName.ToUpper().Equals(JALROVIK_BRANDNAME);
        }

        private static SnmpParams GetSnmpParams(DeviceConnectionParams connectionParams, IPAddress ipAddress)
        {
            // Same seconds-to-milliseconds conversion and level choice as
            // CommunicationSettingsToTargetInfo, so both outputs agree.
            var snmpTimeout = (int)TimeSpan.FromSeconds(connectionParams.SnmpTimeout).TotalMilliseconds;

            var secLevel = connectionParams.SnmpV3Authentycation ?
                            (connectionParams.SnmpV3IsEncryption ? SecLevel.authPriv : SecLevel.authNoPriv)
                            :
                            SecLevel.noAuthNoPriv;

            var snmpProtocol = connectionParams.IsUseSnmpv1v2 ? ProtocolVersion.V1V2 : ProtocolVersion.V3;

            return new SnmpParams(ipAddress.ToString())
            {
                WriteCommunity = connectionParams.WriteCommunity,
                ReadCommunity = connectionParams.ReadCommunity,
                Timeout = snmpTimeout,
                Retry = connectionParams.SnmpRetries,
                User = connectionParams.SnmpV3UserName,
                Password = connectionParams.SnmpV3Password,
                Level = secLevel,
                Hash = connectionParams.SnmpV3AuthentycationMethod,
                Encryption = connectionParams.SnmpV3EncryptionType,
                Protocol = snmpProtocol,
                ContextName = connectionParams.SnmpV3ContextName
            };
        }

        /// <summary>
        /// SOAP is always enabled, and caching is off. The port follows the SSL flag: 9091 with
        /// SSL, 9090 without. SoapTimeout takes SnmpTimeout as it is stored.
        /// </summary>
        public static SoapParams GetSoapParams(DeviceConnectionParams connectionParams, IPAddress ipAddress)
        {
            return new SoapParams(ipAddress.ToString())
            {
                IsUseSoap = true,
                IsUseSSL = connectionParams.IsUseSSL,
                SoapPort = connectionParams.IsUseSSL ? 9091 : 9090,
                SoapTimeout = connectionParams.SnmpTimeout,
                User = connectionParams.LoginUserName,
                Password = connectionParams.LoginPassword,
                VersionSystem = connectionParams.SystemFirmwareVersion,
                UseCache = false
            };
        }

        private static LoginParams GetLoginParams(DeviceConnectionParams connectionParams, IPAddress ipAddress)
        {
            // Only AuthenticateModeValues.Device maps to "DeviceSetting"; every other value
            // becomes "LocalAuthentication". The accounting credentials are always empty.
            return new LoginParams()
            {
                CommandCenterPassword = connectionParams.CommandCenterPassword,
                UserAccessLogin = connectionParams.LoginUserName,
                UserAccessPassword = connectionParams.LoginPassword,
                AuthenticationMode = connectionParams.AuthenticationType == AuthenticateModeValues.Device ? "DeviceSetting" : "LocalAuthentication",
                UserAccessLoginForAccounting = string.Empty,
                UserAccessPasswordForAccounting = string.Empty,
                IsUseDeviceUserInformation = true,
                AccountAdministrationCode = string.Empty
            };
        }

        /// <summary>
        /// Precedence is a JALROVIK rule first, then the serial number, then the MAC address; with
        /// neither a serial nor a MAC an ArgumentException is thrown.
        /// </summary>
        public static string GenerateDeviceId(bool isJalrovik, bool isOem, bool hpCompatibilityMode, bool isDaDevice, string serialNumber,
                                              string macAddress, bool isUsbDevice = false)
        {
            if (isJalrovik && string.IsNullOrWhiteSpace(serialNumber))
            {
                throw new ArgumentException("JALROVIK device has to have a serial number");
            }

            if (isJalrovik)
            {
                // "GE" is used only for an OEM device that is not DA, not in HP compatibility mode
                // and not USB; anything else gives "KY". For example, serial " ABC123 " with OEM
                // only gives "PD_GEABC123".
                var vendorCode = !isDaDevice && isOem && !hpCompatibilityMode && !isUsbDevice ? "GE" : "KY";
                return MakeMOID("PD", vendorCode, serialNumber.Trim(), null);
            }

            if (!string.IsNullOrWhiteSpace(serialNumber))
            {
                // The empty vendor code is dropped by MakeMOID, so serial "X9" gives "PD_X9".
                return MakeMOID("PD", string.Empty, serialNumber.Trim(), null);
            }

            if (!string.IsNullOrWhiteSpace(macAddress))
            {
                // Dashes and colons are stripped first. For example, "00-1A-2B-3C-4D-5E" becomes
                // "001A2B3C4D5E", giving "PD_001A2B3C4D5E".
                return MakeMOID("PD", string.Empty, null, macAddress.Replace("-", "").Replace(":", "").Trim());
            }

            throw new ArgumentException("Device doesn't have serial number and MAC address");
        }

        /// <summary>
        /// Inserts n copies of c at the front, and a zero or negative n leaves s unchanged. For
        /// example, ("ABC", 3, '0') gives "000ABC".
        /// </summary>
        private static string PadStringLeft(string s, int n, char c)
        {
            StringBuilder result = new StringBuilder(s);

            if (n > 0)
            {
                for (int i = 0; i < n; i++)
                {
                    result.Insert(0, c);
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// The prefix keeps its first two characters, or becomes "MO" when shorter. A serial number
        /// wins over a MAC address. The vendor code is cut to two characters and dropped when
        /// shorter than two. The result is null when both serial and MAC are empty.
        /// </summary>
        private static string MakeMOID(string prefix, string vendorCode, string sno, string mac)
        {
            string retVal = null, szRight = null;

            //check arguments
            if (prefix != null && prefix.Length >= 2)
            {
                retVal = prefix.Substring(0, 2);
            }
            else
            {
                retVal = "MO";
            }

            if (!string.IsNullOrEmpty(sno))
            {
                string szVendorCode = string.Empty;
                if (vendorCode != null && vendorCode.Length >= 2)
                {
                    szVendorCode = vendorCode.Substring(0, 2);
                }
                szRight = szVendorCode + sno;
            }
            else if (!string.IsNullOrEmpty(mac))
            {
                // The MAC is normalized to exactly 12 characters: shorter values are left-padded
                // with '0', and longer ones are cut by the Substring below. For example, "1A2B"
                // becomes "000000001A2B".
                if (mac.Length < 12)
                {
                    mac = PadStringLeft(mac, (12 - mac.Length), '0');
                }
                szRight = mac.Substring(0, 12);
            }
            else
            {
                return null;
            }
            // The listed characters are removed from the whole identifier, serial included. For
            // example, "PD_AB:12" becomes "PD_AB12".
            return (retVal + "_" + szRight)
                .Replace("<", "")
                .Replace(">", "")
                .Replace("*", "")
                .Replace("%", "")
                .Replace("&", "")
                .Replace(":", "")
                .Replace("\\", "");
        }

        /// <summary>
        /// Convert string fron device to acceptable for NetworkDeviceManager
        /// </summary>
        /// <param name="autheticationMode">Authetication mode from device</param>
        /// <returns>OBROVIK pure logic AuthenticateMode</returns>
        public static AuthenticateMode GetAuthenticateMode(string autheticationMode)
        {
            // Contains is case-sensitive and the input must not be null. "Local" is checked first,
            // so a string holding both words yields Local, and a string with neither yields None.
            AuthenticateMode retVal = AuthenticateMode.None;

            if (autheticationMode.Contains("Local"))
            {
                retVal = AuthenticateMode.Local;
            }
            else if (autheticationMode.Contains("Network"))
            {
                retVal = AuthenticateMode.Remote;
            }

            return retVal;
        }

        /// <summary>
        /// Convert IP to Int32
        /// </summary>
        /// <param name="IP">IP to convert</param>
        /// <returns>Int32 presentation of IP</returns>
        public static int ToInteger(this IPAddress IP)
        {
            byte[] IPBytes = IP.GetAddressBytes();
            return IPBytes[0] << 24 | IPBytes[1] << 16 | IPBytes[2] << 8 | IPBytes[3];
        }

        /// <summary>
        /// Compare two IP's
        /// </summary>
        /// <param name="IPSource"></param>
        /// <param name="IPDestination"></param>
        /// <returns>0 if equal, -1 if IPSource < IPDestination, or 1 is IPSource > IPDestination</returns>
        public static int Compare(this IPAddress IPSource, IPAddress IPDestination)
        {
            int IPSourceInt32 = IPSource.ToInteger();
            int IPDestinationInt32 = IPDestination.ToInteger();
            return ((uint)IPSourceInt32).CompareTo((uint)IPDestinationInt32);
        }
    }
}
