/*
 * Carries a token reply read from a response root element, with each property mapped to the child
 * element of the same name.
 */
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.AccessToken.Enum;


namespace SyreVo.Utility.DomainModel.AccessToken
{
    [XmlRoot("response")]
    public class AccessTokenResponse
    {
        [XmlElement("access-token")]
        public string AccessToken { get; set; }

        [XmlElement("access-token-expiry")]
        public int AccessTokenExpiry { get; set; }

        [XmlElement("refresh-token")]
        public string RefreshToken { get; set; }

        /// <summary>
        /// If the info-code element is absent, this property keeps the default 0, which is
        /// passwordexpiring, the only member.
        /// </summary>
        [XmlElement("info-code")]
        public TokenInfoCode InfoCode { get; set; }

        [XmlElement("info-detail")]
        public string InfoDetail { get; set; }
    }
}
