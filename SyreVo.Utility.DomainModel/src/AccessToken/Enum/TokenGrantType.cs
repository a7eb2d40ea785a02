/*
 * Lists the grant types a token request can name and the info codes a token reply can carry. The
 * later grant type members are aliases that share the earlier values.
 */
using System;

namespace SyreVo.Utility.DomainModel.AccessToken.Enum
{
    public enum TokenGrantType
    {
        password = 0,
        /// <summary>
        /// By implicit numbering, code is 1 and refresh is 2.
        /// </summary>
        code,
        refresh,
        Password = password,
        AuthorizationCode = code,
        ClientCredentials = code,
        RefreshToken = refresh,
        refresh_token = refresh,
    }

    public enum TokenInfoCode
    {
        [System.ComponentModel.DescriptionAttribute("password-expiring")]
        [System.Xml.Serialization.XmlEnum("password-expiring")]
        passwordexpiring,
    }
}
