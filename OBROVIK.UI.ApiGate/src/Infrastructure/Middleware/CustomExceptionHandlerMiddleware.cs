/*
 * Wraps the rest of the pipeline. An exception thrown by later middleware is logged with the
 * request method and path, then answered as a 500 with a JSON body {"message": ...} holding the
 * exception's message.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace OBROVIK.UI.ApiGate.Infrastructure.Middleware
{
    /// <summary>
    /// Logs an exception the pipeline left unhandled and answers 500 with its message.
    /// </summary>
    public class CustomExceptionHandlerMiddleware
    {
        private readonly RequestDelegate next;
        private readonly ILogger<CustomExceptionHandlerMiddleware> logger;

        public CustomExceptionHandlerMiddleware(RequestDelegate next, ILogger<CustomExceptionHandlerMiddleware> logger)
        {
            this.next = next;
            this.logger = logger;
        }

        public async Task Invoke(HttpContext context)
        {
            try
            {
                await next(context);
            }
            catch (Exception e)
            {
                logger.LogError(e, $"Unhandled exception: {context.Request.Method} {context.Request.Path}");
                // Once the response has started, its status and headers can't change, so the
                // exception is rethrown with its stack kept.
                if (context.Response.HasStarted)
                    throw;
                // Clear drops the headers, status and buffered body the failed request had set, so
                // only the error reply is sent.
                context.Response.Clear();
                context.Response.StatusCode = StatusCodes.Status500InternalServerError;
                context.Response.ContentType = "application/json";
                await context.Response.WriteAsync(JsonConvert.SerializeObject(new { message = e.Message }));
            }
        }
    }
}
