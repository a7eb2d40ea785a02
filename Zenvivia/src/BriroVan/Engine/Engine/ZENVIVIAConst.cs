/*
 * Holds values shared across the process: the assembly version read once when the type
 * initialises, one shared error logger for the data classes, and fixed separator and sentinel
 * values.
 */
using System;
using Zenvivia.Printing;

namespace BriroVan.Engine.Engine
{
    public static class ZENVIVIAConst
    {
        public static readonly Version ZENVIVIA_VERSION = typeof(ZENVIVIAConst).Assembly.GetName().Version;
        /// <summary>
        /// One instance serves every caller, so all error text goes through the same Logger.
        /// </summary>
        public static readonly ZENVIVIAErrorLog ZENVIVIALogger = new ZENVIVIAErrorLog();
        public const string DECIMAL = ".";
        public const string COMMA = ",";
        public const int NEGATIVE_INT = -1;

        /// <summary>Error output of the data classes: the engine's file logger (no file: off).</summary>
        public sealed class ZENVIVIAErrorLog
        {
            private readonly Logger logger = new Logger(null, true);

            public void Error(string text)
            {
                this.logger.Log(text);
            }
        }
    }
}
