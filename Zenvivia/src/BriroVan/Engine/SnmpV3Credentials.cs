/*
 * Describes one SNMPv3 user as plain serializable fields, adds alias properties that read and
 * write those same fields under a second set of names, and checks the authentication password's
 * length.
 */
using System;

namespace BriroVan.Engine
{
    /// <summary>
    /// One SNMPv3 user. SyreVo.AccessDevice.Competitor fills the SnmpV3* names, the engine reads UserName/Password/PrivacyPassword/Auth/Privacy:
    /// the SnmpV3* names are the same values.
    /// </summary>
    [Serializable]
    public class SnmpV3Credentials
    {
        public enum SnmpAuthAlgorithms { SnmpAuthNone = 0, SnmpAuthMD5 = 1, SnmpAuthSHA1 = 2 }

        /// <summary>
        /// Has no None member, but its numbers match SnmpAuthAlgorithms, so a cast between the two
        /// keeps MD5 as 1 and SHA1 as 2.
        /// </summary>
        public enum SnmpAuthenticationAlgorithms { MD5 = 1, SHA1 = 2 }

        public enum SnmpPrivacyAlgorithms { None = 0, DES = 1, AES128 = 2 }

        /// <summary>
        /// Values are implicit: NoAuthNoPriv is 0, AuthNoPriv 1 and AuthPriv 2, so a new instance
        /// starts at NoAuthNoPriv.
        /// </summary>
        public enum SnmpSecurityLevels { NoAuthNoPriv, AuthNoPriv, AuthPriv }

        public string UserName;
        public SnmpAuthAlgorithms Auth;
        public string Password;
        public SnmpPrivacyAlgorithms Privacy;
        public string PrivacyPassword;
        public string SnmpV3ContextName;
        public SnmpSecurityLevels SnmpSecurityLevel;

        public string SnmpV3Username
        {
            get { return this.UserName; }
            set { this.UserName = value; }
        }

        public string SnmpV3AuthenticationKey
        {
            get { return this.Password; }
            set { this.Password = value; }
        }

        public string SnmpV3PrivacyKey
        {
            get { return this.PrivacyPassword; }
            set { this.PrivacyPassword = value; }
        }

        public SnmpAuthenticationAlgorithms SnmpV3AuthenticationAlgorithm
        {
            // A stored Auth of SnmpAuthNone (0) casts to 0, which names no member of
            // SnmpAuthenticationAlgorithms.
            get { return (SnmpAuthenticationAlgorithms)this.Auth; }
            set { this.Auth = (SnmpAuthAlgorithms)value; }
        }

        public SnmpPrivacyAlgorithms SnmpV3PrivacyAlgorithm
        {
            get { return this.Privacy; }
            set { this.Privacy = value; }
        }

        /// <summary>Throws when the authentication password is too short for SNMPv3 key localisation (RFC 3414: 8 characters).</summary>
        public string GetSecureAuthPassword()
        {
            // A seven-character password such as "abcdefg" throws, while "abcdefgh" is returned
            // unchanged.
            if (this.Password == null || this.Password.Length < 8)
                throw new ArgumentException("The SNMPv3 authentication password must have at least 8 characters.");
            return this.Password;
        }
    }
}
