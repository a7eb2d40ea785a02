/*
 * Converts objects of type T to and from XML text with XmlSerializer.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace SyreVo.Utility.Communication.Helpers
{
    public static class XMLHelper
    {
        public static string Serilize<T>(T model)
        {
            try
            {
                var serializer = new XmlSerializer(typeof(T));

                using (var sww = new StringWriter())
                {
                    serializer.Serialize(sww, model);
                    return sww.ToString();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike Serilize, failures here propagate as exceptions, and a null xml makes
        /// StringReader throw.
        /// </summary>
        public static T Deserilize<T>(string xml)
        {
            var serializer = new XmlSerializer(typeof(T));

            using (TextReader reader = new StringReader(xml))
            {
                return (T) serializer.Deserialize(reader);
            }
        }
    }
}
