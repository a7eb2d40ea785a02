/*
 * Sends XML-serialized requests through HttpClient instances shared per proxy, plus one for direct
 * connections. Each request gets the instance's stored Authorization header and an API level
 * header. Every public call goes through Send, which takes a request factory rather than a
 * request. After a 401 it can then run the refresh callback and build a fresh request for the
 * single retry. The header is read at send time, so a refresh callback that updates it through
 * SetAuthHeader makes the retry carry the new value.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using SyreVo.Utility.Communication.Abstract;
using SyreVo.Utility.Communication.Proxy;

namespace SyreVo.Utility.Communication
{
    /// <summary>
    /// HTTP transport to DORDALIX: XML bodies, the instance's Authorization header, one connection pool per proxy,
    /// and one resend after the token refresh callback when the server answers 401.
    /// </summary>
    public class CrossServerHttpClient : ICrossServerHttpClient
    {
        /// <summary>
        /// Dictionary key used when no proxy is given, because ConcurrentDictionary does not accept
        /// a null key.
        /// </summary>
        private static readonly object DirectConnection = new object();

        /// <summary>
        /// Static, so pooled clients are shared by every instance of this class for the life of the
        /// process, while the auth header stays per instance.
        /// </summary>
        private static readonly ConcurrentDictionary<object, HttpClient> Clients = new ConcurrentDictionary<object, HttpClient>();

        /// <summary>
        /// Read on every send, including the retry after a token refresh.
        /// </summary>
        private AuthenticationHeaderValue _authHeader;

        public Task SetAuthHeader(AuthenticationHeaderValue authenticationHeaderValue)
        {
            _authHeader = authenticationHeaderValue;
            return Task.CompletedTask;
        }

        public async Task<T> Get<T>(string url, GWProxy proxy = null, Func<Task> tokenRefreshCallback = null)
        {
            var response = await Send(() => new HttpRequestMessage(HttpMethod.Get, url), proxy, tokenRefreshCallback);
            // Throws for any non-success status, including a 401 still returned after the retry;
            // an empty or whitespace body yields default(T).
            response.EnsureSuccessStatusCode();
            return Deserialize<T>(await response.Content.ReadAsStringAsync());
        }

        public async Task<Stream> GetContentAsStream(string url, GWProxy inProxy = null, Func<Task> tokenRefreshCallback = null)
        {
            var response = await Send(() => new HttpRequestMessage(HttpMethod.Get, url), inProxy, tokenRefreshCallback);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync();
        }

        public Task<HttpResponseMessage> Post<T>(string url, T model, GWProxy proxy = null, Func<Task> tokenRefreshCallback = null)
        {
            return Send(() => new HttpRequestMessage(HttpMethod.Post, url) { Content = new StringContent(Serialize(model), Encoding.UTF8, "text/xml") }, proxy, tokenRefreshCallback);
        }

        /// <summary>
        /// Unlike Get, a failed status does not throw but returns default(R), so null (or zero for
        /// value types) can mean either failure or an empty body.
        /// </summary>
        public async Task<R> Post<T, R>(string url, T model, GWProxy proxy = null, Func<Task> tokenRefreshCallback = null)
        {
            var response = await Post(url, model, proxy, tokenRefreshCallback);
            if (!response.IsSuccessStatusCode)
            {
                return default(R);
            }
            return Deserialize<R>(await response.Content.ReadAsStringAsync());
        }

        public Task<HttpResponseMessage> PostFile(string url, MemoryStream file, string fileName, string parameter, string mediaType, GWProxy proxy = null, Func<Task> tokenRefreshCallback = null)
        {
            // Bytes are copied once up front so the factory can build new content for the retry;
            // ToArray copies the whole buffer whatever the stream position.
            var bytes = file.ToArray();
            return Send(() =>
            {
                var content = new ByteArrayContent(bytes);
                content.Headers.ContentType = new MediaTypeHeaderValue(mediaType);
                return new HttpRequestMessage(HttpMethod.Post, url) { Content = new MultipartFormDataContent { { content, parameter, fileName } } };
            }, proxy, tokenRefreshCallback);
        }

        private async Task<HttpResponseMessage> Send(Func<HttpRequestMessage> createRequest, GWProxy proxy, Func<Task> tokenRefreshCallback)
        {
            // The handler is fixed when a key is first added; UseProxy is false for direct
            // connections, so no system proxy is applied either.
            var client = Clients.GetOrAdd((object)proxy ?? DirectConnection, _ => new HttpClient(new HttpClientHandler { Proxy = proxy, UseProxy = proxy != null }));
            var response = await client.SendAsync(WithAuthorization(createRequest()));
            // Retries at most once; if the retry also answers 401, that response is returned as
            // is.
            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized && tokenRefreshCallback != null)
            {
                await tokenRefreshCallback();
                response = await client.SendAsync(WithAuthorization(createRequest()));
            }
            return response;
        }

        private HttpRequestMessage WithAuthorization(HttpRequestMessage request)
        {
            request.Headers.Authorization = _authHeader;
            // Each request is freshly built by the factory, so Add puts this header on it exactly
            // once, even on the retry.
            request.Headers.Add("X-Api-Level", "2");
            return request;
        }

        private static string Serialize<T>(T model)
        {
            var namespaces = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace suppresses the default xsi and xsd
            // namespace attributes on the root element.
            namespaces.Add(string.Empty, string.Empty);
            using (var stream = new MemoryStream())
            {
                // UTF8Encoding(false) writes no byte order mark, so the decoded string does not
                // start with one.
                using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                {
                    // Uses the runtime type, so a derived model serializes with its own members; a
                    // null model throws here.
                    new XmlSerializer(model.GetType()).Serialize(writer, model, namespaces);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static T Deserialize<T>(string xml)
        {
            // A blank body returns default(T), because XmlSerializer would throw on a document
            // with no root element.
            if (string.IsNullOrWhiteSpace(xml))
            {
                return default(T);
            }
            using (var reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
