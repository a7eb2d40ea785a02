/*
 * Serves an authorized POST endpoint that turns a task's outcome into localized HTML from an
 * embedded template. Derived controllers pass themselves as T, which types the logger. They also
 * supply OperationName for the task-type text. BuildMessage routes each request through the
 * overridable BuildNotificationMessage. GetNotConnectedResponse renders a separate failure row
 * with a caller-supplied localizing function.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Email;
using OBROVIK.Utility.Common.Email.Abstract;
using OBROVIK.Utility.Common.Filters;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Notifications.Helpers;
using OBROVIK.Utility.Notifications.Models;
using Swashbuckle.SwaggerGen.Annotations;
using System;
using System.Globalization;
using System.Net;

namespace OBROVIK.Utility.Notifications.Controllers
{
    /// <summary>
    /// T must be the deriving controller itself, so ILogger&lt;T&gt; logs under the concrete
    /// controller's category.
    /// </summary>
    [Authorize]
    public abstract class NotificationController<T> : Controller
        where T : NotificationController<T>
    {
        protected readonly ILogger<T> Logger;
        protected readonly ILanguageLocalizer Localizer;

        /// <summary>
        /// Static fields exist once per closed generic type, so this template is loaded once for
        /// each T. The assembly searched is the one declaring NotificationController&lt;T&gt;, not
        /// the one declaring T.
        /// </summary>
        protected static readonly string Template = MessageUtils.LoadResource<NotificationController<T>>("Resources.Default.html");

        protected static readonly string NotConnectedTemplate =
            "<tr style=\"margin-top: 15px;\">\r\n" +
	        "\t        <td style = \"margin-left:20px;\" >\r\n" +
		    "\t\t        {{MAILNOTIFY_TASK_DEVICE_SETTINGS}}\r\n" +
	        "\t        </td>\r\n" +
	        "\t        <td> \r\n" +
		    "\t\t        <b>{{MAILNOTIFY_STATUS}}</b> {{TASK_STATUS}} ({{DETAILED_STATUS}}) \r\n" +
	        "\t        </td>\r\n" +
            "        </tr>";

        /// <summary>
        /// Its localized text fills TASK_TYPE; nothing here assigns it, so derived controllers must
        /// set or override it.
        /// </summary>
        protected virtual string OperationName { get; set; }

        /// <summary>
        /// Base ctor
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        public NotificationController(ILogger<T> logger)
        {
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            // Resolved once per instance, so text follows the culture current at construction.
            Localizer = IoC.Instance().GetLazy<ILocalizer>().Value.Get(CultureInfo.CurrentCulture.Name);
        }

        /// <summary>
        /// Builds inapp message 
        /// </summary>
        [Route("notification-message/build")]
        [Produces(typeof(OkObjectResult))]
        [HttpPost]
        [Versions("v1.2")]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(OkObjectResult))]
        public IActionResult BuildMessage([FromBody] BuildMessageRequest request)
        {
            if (request == null)
            {
                // A missing body yields 400 with the text "request".
                return new BadRequestObjectResult("request");
            }
            Logger.LogDebug($"Request to build a notification message retrieved", new object[] { request.OperationParameters });

            // Only InvalidOperationException becomes a bare 400; any other exception leaves the
            // action.
            try
            {
                return new OkObjectResult(BuildNotificationMessage(request));
            }
            catch (InvalidOperationException ex)
            {
                Logger.LogError($"{ex.Message}. {ex.StackTrace}");
                return new BadRequestResult();
            }
        }

        /// <summary>
        /// Build notification message
        /// </summary>
        /// <param name="request">Build message request</param>
        protected virtual string BuildNotificationMessage(BuildMessageRequest request)
        {
            return Utils.TemplateReplace(Template, key =>
            {
                switch (key)
                {
                    case "TASK_TYPE": return Localizer.Localize(OperationName);
                    // request.OperationResult must be non-null; its status picks the key, e.g.
                    // Cancelled gives MAILNOTIFY_CANCELLED, which is then localized.
                    case "TASK_STATUS": return Localizer.Localize(request.OperationResult.Status.GetResultKey());
                    default: return Localizer.Localize(key);
                }
            });
        }

        /// <summary>
        /// Static, so it takes a localizing function instead of using the instance Localizer.
        /// </summary>
        protected static string GetNotConnectedResponse(Func<string, string> localize)
        {
            return Utils.TemplateReplace(NotConnectedTemplate, key =>
            {
                switch (key)
                {
                    // The status is always the failure text with a fixed detail key, whatever the
                    // caller's state.
                    case "TASK_STATUS": return localize("MAILNOTIFY_FAILED");
                    case "DETAILED_STATUS": return localize("DEVICE_SETTINGS_DETAILS_4");
                    default: return localize(key);
                }
            });
        }
    }
}
