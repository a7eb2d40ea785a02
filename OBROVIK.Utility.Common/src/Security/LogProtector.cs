using System;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.Options;
using OBROVIK.Utility.DomainModel.Application;
using OBROVIK.Utility.Ioc;

namespace OBROVIK.Utility.Common.Security
{
    /// <summary>
    /// Hides identifying values (device ids, serial numbers) in log lines behind a short SHA-256, as the "hash" log format does.
    /// </summary>
    public static class LogProtector
    {
        public static string Hash(this string value)
        {
            return value == null ? "null" : Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(value))).Substring(0, 8);
        }

        /// <summary>Masks a sensitive value in secure mode, as the "protect" log format does.</summary>
        public static string Protect(this string value)
        {
            return value != null && IoC.Instance()?.Get<IOptions<AppSettings>>()?.Value.IsSecureMode == true ? "***" : value;
        }

        /// <summary>Masks a sensitive object (written as JSON) in secure mode.</summary>
        public static string Protect(object value)
        {
            return Protect(value == null ? null : Newtonsoft.Json.JsonConvert.SerializeObject(value));
        }
    }
}
