/*
 * Converts objects to and from XML strings with XmlSerializer for the client's request and
 * response bodies.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace SyreVo.Main.Update.Dordalix
{
	internal static class XmlHelper
	{
		public static T DeserializeXmlDocument<T>(this string str)
		{
			using (var reader = XmlReader.Create(new StringReader(str)))
			{
				return (T)new XmlSerializer(typeof(T), "").Deserialize(reader);
			}
		}

		public static string SerializeXmlDocument(object obj)
		{
			var b = new StringBuilder();
			var s = new Utf8StringWriter(b);
			var ns = new XmlSerializerNamespaces();
			// Mapping the empty prefix suppresses the default xsi and xsd namespace declarations.
			ns.Add("", "");
			var xser = new XmlSerializer(obj.GetType());
			xser.Serialize(s, obj, ns);
			return b.ToString();
		}

		private class Utf8StringWriter : StringWriter
		{
			/// <summary>
			/// StringWriter otherwise reports UTF-16, so the XML declaration now says utf-8,
			/// matching the UTF-8 request content.
			/// </summary>
			public override Encoding Encoding => Encoding.UTF8;
			public Utf8StringWriter(StringBuilder sb) : base(sb) { }
		}
	}
}
