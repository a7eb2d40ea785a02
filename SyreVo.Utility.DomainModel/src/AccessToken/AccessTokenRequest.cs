/*
 * Holds the fields of a token request, which XmlSerializer writes under a request root element
 * with one child element per property. Only the username element is computed; every other property
 * simply stores its value.
 */
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.AccessToken.Enum;

namespace SyreVo.Utility.DomainModel.AccessToken
{
    [XmlRoot("request")]
    public class AccessTokenRequest
    {
        [XmlElement("client-id")]
        public string ClientId { get; set; }

        [XmlElement("client-ref")]
        public string ClientRef { get; set; }

        [XmlElement("grant-type")]
        
        public TokenGrantType GrantType { get; set; }

        [XmlElement("username")]
        public string UserName
        {
            get
            {
                // For the password grant, the username element carries the stored name, a colon
                // and Code, so user1 and 1234 give user1:1234. Code is also written in its own
                // element. An unset GrantType is 0, which is password, so it also takes this
                // branch.
                if ( GrantType ==TokenGrantType.password)
                    return _username + ":" + Code;
                else
                    return _username;
            }
            set
            {
                _username =value;
            }
        }

        [XmlElement("password")]
        public string Password { get; set; }

        [XmlElement("code")]
        public string Code { get; set; }

        [XmlElement("refresh-token")]
        public string RefreshToken { get; set; }

        private string _username;
    }
}
