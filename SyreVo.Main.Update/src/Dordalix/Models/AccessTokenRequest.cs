/*
 * Holds the fields of an access-token request and maps each property to a hyphenated XML element
 * under a request root.
 */
using Newtonsoft.Json;
using SyreVo.Utility.DomainModel.AccessToken.Enum;

namespace SyreVo.Main.Update.Dordalix.Models
{
	[System.Xml.Serialization.XmlRoot("request")]
	public class AccessTokenRequest
	{
		[System.Xml.Serialization.XmlElement("client-id")]
		public string ClientId { get; set; }

		[System.Xml.Serialization.XmlElement("client-ref")]
		public string ClientRef { get; set; }

		/// <summary>
		/// The XML serializer writes the enum as its member name unless the enum defines its own
		/// XmlEnum names.
		/// </summary>
		[System.Xml.Serialization.XmlElement("grant-type")]
		public TokenGrantType GrantType { get; set; }

		[System.Xml.Serialization.XmlElement("username")]
		public string UserName { get; set; }

		[System.Xml.Serialization.XmlElement("password")]
		public string Password { get; set; }

		[System.Xml.Serialization.XmlElement("code")]
		public string Code { get; set; }

		[System.Xml.Serialization.XmlElement("refresh-token")]
		public string RefreshToken { get; set; }
	}
}
