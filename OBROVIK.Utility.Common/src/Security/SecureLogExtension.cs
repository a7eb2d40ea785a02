using System;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Security.Logger;

namespace OBROVIK.Utility.Common.Security
{
    /// <summary>SecureLogError for the files that import only OBROVIK.Utility.Common.Security (same output as SecureLoggerExtension).</summary>
    public static class SecureLogExtension
    {
        public static void SecureLogError<T>(this ILogger<T> logger, Exception exception, FormattableString message)
        {
            SecureLoggerExtension.SecureLogError(logger, exception, message);
        }
    }
}
