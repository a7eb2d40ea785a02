/*
 * Declares an asynchronous HTTP client contract: typed GET and POST, a raw stream download, a file
 * upload and an auth header setter. Every request method takes an optional GWProxy and an optional
 * tokenRefreshCallback, both null by default.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using SyreVo.Utility.Communication.Proxy;

namespace SyreVo.Utility.Communication.Abstract
{  
    public interface ICrossServerHttpClient
    {
        Task<T> Get<T>(string url, GWProxy proxy = null, Func<Task> tokenRefreshCallback = null);

        Task<Stream> GetContentAsStream(string url, GWProxy inProxy = null, Func<Task> tokenRefreshCallback = null);
        
        /// <summary>
        /// The two Post overloads differ in what they return: this one hands back the raw
        /// HttpResponseMessage, while Post&lt;T, R&gt; yields the body typed as R.
        /// </summary>
        Task<HttpResponseMessage> Post<T>(string url, T model, GWProxy proxy = null, Func<Task> tokenRefreshCallback = null);

        Task<R> Post<T, R>(string url, T model, GWProxy proxy = null, Func<Task> tokenRefreshCallback = null);

        Task<HttpResponseMessage> PostFile(string url, MemoryStream file, string fileName,
            string parameter, string mediaType, GWProxy proxy = null, Func<Task> tokenRefreshCallback = null);

        Task SetAuthHeader(AuthenticationHeaderValue authenticationHeaderValue);
    }
}
