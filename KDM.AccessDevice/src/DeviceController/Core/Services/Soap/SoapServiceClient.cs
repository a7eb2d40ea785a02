/*
 * Shared request path for the printer SOAP proxies. Invoke serializes the request object as the
 * body of a SOAP 1.1 envelope and adds a session-token header when one is set. It then posts the
 * envelope synchronously over HTTP and deserializes the first body element of the answer into the
 * response type. Subclasses supply only a default URL and operation names; callers set Url,
 * Timeout and UserToken on the instance before invoking.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace KDM.AccessDevice.DeviceController.Core.Services.Soap
{
    /// <summary>
    /// Base of the printer's SOAP service proxies: posts one request element in a SOAP 1.1 envelope to <see cref="Url"/>
    /// and reads the response element from the answer's body. A transport failure or a SOAP fault throws.
    /// </summary>
    public abstract class SoapServiceClient
    {
        /// <summary>
        /// Used for the request's root element, for the token header and in SOAPAction, which is
        /// this namespace, a slash and the operation name, all in quotes.
        /// </summary>
        public const string ServiceNamespace = "urn:kdm:device:services";
        private const string EnvelopeNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

        protected SoapServiceClient(string defaultUrl)
        {
            Url = defaultUrl;
        }

        public string Url { get; set; }

        /// <summary>Milliseconds.</summary>
        public int Timeout { get; set; } = 100000;

        /// <summary>Token of the logged-in session, sent in the SOAP header when set.</summary>
        public string UserToken { get; set; }

        protected TResponse Invoke<TRequest, TResponse>(string operation, TRequest request)
        {
            var body = new StringBuilder();
            // The StringBuilder holds UTF-16 text, but the body is sent as UTF-8, so
            // OmitXmlDeclaration keeps out a declaration that would name UTF-16. Disposing the
            // writer at the end of the block flushes every element before the buffer is read.
            using (var writer = XmlWriter.Create(body, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("soap", "Envelope", EnvelopeNamespace);
                // The header is written only when a token is set, so a login made before any
                // session sends an envelope with no header.
                if (UserToken != null)
                {
                    writer.WriteStartElement("soap", "Header", EnvelopeNamespace);
                    writer.WriteElementString("usertoken", ServiceNamespace, UserToken);
                    writer.WriteEndElement();
                }
                writer.WriteStartElement("soap", "Body", EnvelopeNamespace);
                // The root element takes the operation's name in ServiceNamespace instead of the
                // class name; for example, a login_systemRequest is sent as a login_system
                // element.
                new XmlSerializer(typeof(TRequest), new XmlRootAttribute(operation) { Namespace = ServiceNamespace }).Serialize(writer, request);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            // A new HttpClient is created for each call. Timeout covers the whole exchange, and
            // when it runs out the call throws instead of returning.
            using (var client = new HttpClient { Timeout = TimeSpan.FromMilliseconds(Timeout) })
            {
                var content = new StringContent(body.ToString(), Encoding.UTF8, "text/xml");
                content.Headers.Add("SOAPAction", "\"" + ServiceNamespace + "/" + operation + "\"");
                // GetAwaiter().GetResult() blocks the calling thread and rethrows the original
                // exception instead of an AggregateException.
                using (var answer = client.PostAsync(Url, content).GetAwaiter().GetResult())
                {
                    var text = answer.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    var document = new XmlDocument();
                    // LoadXml throws XmlException on a reply that is not XML, such as an HTML
                    // error page, and does so before the status code is checked.
                    document.LoadXml(text);
                    var manager = new XmlNamespaceManager(document.NameTable);
                    manager.AddNamespace("soap", EnvelopeNamespace);
                    var fault = document.SelectSingleNode("/soap:Envelope/soap:Body/soap:Fault", manager);
                    // A fault inside a 200 reply and an error status with no fault both throw. The
                    // message holds the numeric status and any fault text.
                    if (fault != null || !answer.IsSuccessStatusCode)
                    {
                        throw new InvalidOperationException($"SOAP {operation} failed: HTTP {(int)answer.StatusCode} {fault?.InnerText}");
                    }
                    // Takes the first element child of Body, and its own name and namespace become
                    // the root for deserialization, so the response class does not have to match
                    // one fixed wire name. An empty Body leaves element null, and the next line
                    // then throws NullReferenceException.
                    var element = document.SelectSingleNode("/soap:Envelope/soap:Body/*", manager);
                    var serializer = new XmlSerializer(typeof(TResponse), new XmlRootAttribute(element.LocalName) { Namespace = element.NamespaceURI });
                    using (var reader = new StringReader(element.OuterXml))
                    {
                        return (TResponse)serializer.Deserialize(reader);
                    }
                }
            }
        }
    }
}
