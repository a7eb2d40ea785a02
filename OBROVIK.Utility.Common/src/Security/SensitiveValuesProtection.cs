using System;
using System.Text.RegularExpressions;

namespace OBROVIK.Utility.Common.Security
{
    /// <summary>Masks sensitive values (addresses, user names) in secure mode before they reach a log or a message.</summary>
    public static class SensitiveValuesProtection
    {
        private static readonly Regex IpAddress = new Regex(@"\b(\d{1,3}\.){3}\d{1,3}\b|\b([0-9a-fA-F]{1,4}:){2,7}[0-9a-fA-F]{0,4}\b");

        public static string GetProtectedValue(string value)
        {
            return LogProtector.Protect(value);
        }

        /// <summary>The URL with its host masked in secure mode.</summary>
        public static string GetProtectedUrl(string url)
        {
            return Uri.TryCreate(url, UriKind.Absolute, out var uri) ? url.Replace(uri.Host, GetProtectedValue(uri.Host)) : GetProtectedValue(url);
        }

        /// <summary>The exception with the IP addresses in its message masked (secure mode); itself otherwise.</summary>
        public static Exception CleanSecureData(this Exception exception)
        {
            if (exception == null || LogProtector.Protect(string.Empty) == string.Empty)
            {
                return exception;
            }
            return new Exception(IpAddress.Replace(exception.Message, match => GetProtectedValue(match.Value)));
        }
    }
}
