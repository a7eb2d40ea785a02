/*
 * Catches an HttpRequestException from later middleware and answers 503 with a JSON body
 * {"message": ...}, logging a warning with the path. Any other exception type passes through to
 * outer middleware.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace OBROVIK.UI.ApiGate.Infrastructure.Middleware
{
    /// <summary>
    /// A service of another process that can't be reached answers 503.
    /// </summary>
    public class NotAvailableExceptionHandlerMiddleware
    {
        private readonly RequestDelegate next;
        private readonly ILogger<NotAvailableExceptionHandlerMiddleware> logger;

        public NotAvailableExceptionHandlerMiddleware(RequestDelegate next, ILogger<NotAvailableExceptionHandlerMiddleware> logger)
        {
            this.next = next;
            this.logger = logger;
        }

        public async Task Invoke(HttpContext context)
        {
            try
            {
                // The catch's when filter leaves the exception propagating if the response has
                // already started, since its status can no longer change.
                await next(context);
            }
            catch (HttpRequestException e) when (!context.Response.HasStarted)
            {
                logger.LogWarning($"Service not available: {context.Request.Path}: {e.Message}");
                // Unlike the 500 handler, the response is not cleared first, so headers that
                // earlier steps set stay on the 503.
                context.Response.StatusCode = StatusCodes.Status503ServiceUnavailable;
                context.Response.ContentType = "application/json";
                await context.Response.WriteAsync(JsonConvert.SerializeObject(new { message = e.Message }));
            }
        }
    }
}
