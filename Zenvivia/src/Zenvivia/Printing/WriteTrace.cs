/*
 * Passes text to a logger's Log, doing nothing when the logger is null.
 */
namespace Zenvivia.Printing
{
    internal static class WriteTrace
    {
        internal static void Write(Logger logger, string text)
        {
            if (logger != null)
                logger.Log(text);
        }
    }
}
