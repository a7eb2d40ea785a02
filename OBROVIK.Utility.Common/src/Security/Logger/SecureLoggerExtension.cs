/*
 * Formats interpolated messages through a custom formatter that reads each hole's format, such as
 * {value:hash}, and renders the value to match before the text reaches the ILogger. Every public
 * method formats first and then logs, so the logger gets a finished string with no structured
 * properties. Secure mode is looked up through the IoC container for each masked value at format
 * time.
 */
using System;
using System.Collections;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using OBROVIK.Utility.DomainModel.Application;
using OBROVIK.Utility.Ioc;

namespace OBROVIK.Utility.Common.Security.Logger
{
    /// <summary>
    /// Logs interpolated messages whose values carry a format: in secure mode (AppSettings.IsSecureMode) secure, hidden,
    /// json-hidden and protect values are masked; json-hidden values are written as JSON, hash values as a short SHA-256
    /// hash, csv values escaped for a CSV cell.
    /// </summary>
    public static class SecureLoggerExtension
    {
        /// <summary>
        /// It keeps no state, so one shared instance serves every call.
        /// </summary>
        private static readonly SecureFormatter formatter = new SecureFormatter();

        public static string FormatAsSecureString(FormattableString message)
        {
            return message.ToString(formatter);
        }

        public static void SecureLogDebug(this ILogger logger, FormattableString message)
        {
            logger.LogDebug(message.ToString(formatter));
        }

        public static void SecureLogInformation(this ILogger logger, FormattableString message)
        {
            logger.LogInformation(message.ToString(formatter));
        }

        public static void SecureLogWarning(this ILogger logger, FormattableString message)
        {
            logger.LogWarning(message.ToString(formatter));
        }

        public static void SecureLogWarning(this ILogger logger, Exception exception, FormattableString message)
        {
            logger.LogWarning(exception, message.ToString(formatter));
        }

        public static void SecureLogError(this ILogger logger, FormattableString message)
        {
            logger.LogError(message.ToString(formatter));
        }

        /// <summary>One error entry of several lines (each formatted like a single message).</summary>
        public static void SecureLogError(this ILogger logger, FormattableString message, params FormattableString[] lines)
        {
            // E.g. a message plus two lines gives one entry of three lines.
            logger.LogError(string.Join(Environment.NewLine, new[] { message }.Concat(lines).Select(line => line.ToString(formatter))));
        }

        public static void SecureLogError(this ILogger logger, Exception exception, FormattableString message)
        {
            logger.LogError(exception, message.ToString(formatter));
        }

        private static bool IsSecureMode()
        {
            return IoC.Instance()?.Get<IOptions<AppSettings>>()?.Value.IsSecureMode == true;
        }

        private sealed class SecureFormatter : IFormatProvider, ICustomFormatter
        {
            public object GetFormat(Type formatType)
            {
                // Returning itself for ICustomFormatter is what makes string formatting call
                // Format for each hole.
                return formatType == typeof(ICustomFormatter) ? this : null;
            }

            public string Format(string format, object arg, IFormatProvider formatProvider)
            {
                switch (format)
                {
                    case "secure":
                    case "hidden":
                    case "protect":
                        // Null is never masked and prints as empty text; with no container or
                        // secure mode off, values print as they are.
                        return arg != null && IsSecureMode() ? "***" : Convert.ToString(arg);
                    case "json-hidden":
                        // Outside secure mode the value is written as JSON, e.g. a list as [1,2];
                        // null prints as null.
                        return arg != null && IsSecureMode() ? "***" : JsonConvert.SerializeObject(arg);
                    case "hash":
                        // The first 8 hex digits of the SHA-256 of the value's text, so equal
                        // values stay linkable across lines without being shown.
                        return arg == null ? "null" : Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(arg.ToString()))).Substring(0, 8);
                    case "csv":
                        // Collections other than strings are joined with commas first, e.g. a list
                        // of a and b gives a,b, which then needs quoting.
                        string text = arg is IEnumerable items && !(arg is string) ? string.Join(",", items.Cast<object>()) : Convert.ToString(arg);
                        // Text holding a comma, quote or line break is quoted with inner quotes
                        // doubled, e.g. a"b becomes "a""b".
                        return text.IndexOfAny(new[] { ',', '"', '\n', '\r' }) >= 0 ? "\"" + text.Replace("\"", "\"\"") + "\"" : text;
                    default:
                        // Any other format, or none, goes to the value's own IFormattable with no
                        // provider, so {n:N2} follows the current culture.
                        return arg is IFormattable formattable ? formattable.ToString(format, null) : Convert.ToString(arg);
                }
            }
        }
    }
}
