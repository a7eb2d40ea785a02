/*
 * Sends JSON requests through one shared HttpClient whose Authorization header carries the service
 * token. Methods that return HttpResponseMessage leave status checks and disposal to the caller.
 * PostRequestWithResponse and GetRequest check the status themselves, throwing
 * HttpRequestException on a non-success code, and then deserialize the body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using OBROVIK.Utility.Common.Authentication;

namespace OBROVIK.Utility.Communication.Helpers
{
    /// <summary>
    /// JSON requests between the services of this product (URLs come from the service registry).
    /// </summary>
    public static class PostHelper
    {
        // The services' own certificate is generated on this machine; calls between them accept it.
        private static readonly HttpClient Client = new HttpClient(new HttpClientHandler
        {
            ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator
        })
        {
            // The token is read once, when the class is first initialized; every later request
            // sends that same value.
            DefaultRequestHeaders = { Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(ServiceCredentials.SchemeName, ServiceCredentials.Token) }
        };

        /// <summary>
        /// Sends an empty UTF-8 body labelled application/json, for endpoints that take no model.
        /// </summary>
        public static Task<HttpResponseMessage> PostRequest(string url)
        {
            return Client.PostAsync(url, new StringContent(string.Empty, Encoding.UTF8, "application/json"));
        }

        /// <summary>
        /// Json.NET serializes a null model as "null"; any parameters are URL-encoded into the
        /// query.
        /// </summary>
        public static Task<HttpResponseMessage> PostRequest<T>(string url, T model, Dictionary<string, string> parameters = null)
        {
            return Client.PostAsync(AddParameters(url, parameters), ToContent(model));
        }

        public static async Task<R> PostRequestWithResponse<T, R>(string url, T model)
        {
            var response = await PostRequest(url, model);
            response.EnsureSuccessStatusCode();
            return JsonConvert.DeserializeObject<R>(await response.Content.ReadAsStringAsync());
        }

        public static Task<HttpResponseMessage> PutRequest(string url)
        {
            return Client.PutAsync(url, new StringContent(string.Empty, Encoding.UTF8, "application/json"));
        }

        public static Task<HttpResponseMessage> PutRequest<T>(string url, T model)
        {
            return Client.PutAsync(url, ToContent(model));
        }

        public static Task<T> GetRequest<T>(string url)
        {
            return GetRequest(url, JsonConvert.DeserializeObject<T>);
        }

        /// <summary>
        /// The body is read as one string only after the status check passes, then handed to the
        /// supplied deserializer.
        /// </summary>
        public static async Task<T> GetRequest<T>(string url, Func<string, T> deserializer)
        {
            var response = await Client.GetAsync(url);
            response.EnsureSuccessStatusCode();
            return deserializer(await response.Content.ReadAsStringAsync());
        }

        public static Task<HttpResponseMessage> GetRequestAsStream(string url)
        {
            // Completes once the headers arrive, so the body can be read as a stream; the caller
            // must check the status and dispose the response.
            return Client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
        }

        public static Task<HttpResponseMessage> DeleteRequestParams(string url, params Tuple<string, string>[] parameters)
        {
            // ToDictionary throws ArgumentException if two tuples share a key.
            return Client.DeleteAsync(AddParameters(url, parameters.ToDictionary(x => x.Item1, x => x.Item2)));
        }

        private static StringContent ToContent<T>(T model)
        {
            return new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
        }

        private static string AddParameters(string url, Dictionary<string, string> parameters)
        {
            // With no parameters the URL is returned untouched, without even a trailing "?".
            if (parameters == null || parameters.Count == 0)
            {
                return url;
            }
            var query = string.Join("&", parameters.Select(x => WebUtility.UrlEncode(x.Key) + "=" + WebUtility.UrlEncode(x.Value)));
            // Appends with "&" if the URL already has a query: "a?x=1" with {k: "v w"} gives
            // "a?x=1&k=v+w".
            return url + (url.Contains("?") ? "&" : "?") + query;
        }
    }
}
