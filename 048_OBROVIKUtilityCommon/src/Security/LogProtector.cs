using System;
using System.Security.Cryptography;
using System.Text;

namespace OBROVIK.Utility.Common.Security
{
    /// <summary>
    /// Hides identifying values (device ids, serial numbers) in log lines behind a short SHA-256, as the "hash" log format does.
    /// </summary>
    public static class LogProtector
    {
        public static string Hash(string value)
        {
            return value == null ? "null" : Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(value))).Substring(0, 8);
        }
    }
}
