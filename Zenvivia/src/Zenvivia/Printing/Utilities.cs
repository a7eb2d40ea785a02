/*
 * Formats an exception as one text: full type name, message, then the stack trace on a new line.
 */
using System;

namespace Zenvivia.Printing
{
    internal static class Utilities
    {
        internal static string GetExceptionInfo(Exception exception)
        {
            return exception.GetType().FullName + ": " + exception.Message + Environment.NewLine + exception.StackTrace;
        }
    }
}
