/*
 * Registers a callback that copies every configured header onto the response just before it
 * starts, then calls the rest of the pipeline.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace OBROVIK.UI.ApiGate.Infrastructure.Middleware
{
    /// <summary>
    /// Adds the configured security headers to every response.
    /// </summary>
    public class SecurityHeadersMiddleware
    {
        private readonly RequestDelegate next;
        private readonly SecurityHeadersBuilder headers;

        public SecurityHeadersMiddleware(RequestDelegate next, SecurityHeadersBuilder headers)
        {
            this.next = next;
            this.headers = headers;
        }

        public Task Invoke(HttpContext context)
        {
            // Because the headers are written at start time, they survive a later Response.Clear
            // and overwrite same-named values set by the app.
            context.Response.OnStarting(() =>
            {
                foreach (var header in headers.Headers)
                    context.Response.Headers[header.Key] = header.Value;
                return Task.CompletedTask;
            });
            return next(context);
        }
    }
}
