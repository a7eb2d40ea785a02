/*
 * Fetches a page over HTTP with a new HttpClient for each call, blocking until the text arrives.
 */
using System;
using System.Net.Http;

namespace Zenvivia.Printing
{
    /// <summary>HTTP GET of a page (a printer's web page).</summary>
    internal sealed class CurlHandler
    {
        internal string Request(string url, int timeout, string postData)
        {
            using (HttpClient client = new HttpClient())
            {
                client.Timeout = TimeSpan.FromMilliseconds(timeout);
                // A null postData sends a GET, which throws on a non-success status; otherwise the
                // text is POSTed and the body is returned whatever the status.
                return postData == null
                    ? client.GetStringAsync(url).GetAwaiter().GetResult()
                    : client.PostAsync(url, new StringContent(postData)).GetAwaiter().GetResult().Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
        }
    }
}
