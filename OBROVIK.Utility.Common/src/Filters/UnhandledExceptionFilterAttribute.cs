/*
 * Runs as an MVC exception filter: it resolves a logger factory from the request's services, logs
 * under the action's display name, and replaces the result with a 500 whose body is the
 * exception's message.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace OBROVIK.Utility.Common.Filters
{
    /// <summary>
    /// Logs an exception a controller action left unhandled, under the controller's category, and answers 500.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public class UnhandledExceptionFilterAttribute : ExceptionFilterAttribute
    {
        private readonly Type controllerType;

        public UnhandledExceptionFilterAttribute(Type controllerType)
        {
            this.controllerType = controllerType;
        }

        public override void OnException(ExceptionContext context)
        {
            // Resolved per request; with no registered factory, logging is skipped but the 500 is
            // still set.
            var loggerFactory = context.HttpContext.RequestServices.GetService<ILoggerFactory>();
            loggerFactory?.CreateLogger(controllerType).LogError(context.Exception, $"Unhandled exception in {context.ActionDescriptor.DisplayName}");

            context.Result = new ObjectResult(context.Exception.Message) { StatusCode = 500 };
            // Marking it handled stops MVC from rethrowing, so the 500 result is sent.
            context.ExceptionHandled = true;
        }
    }
}
