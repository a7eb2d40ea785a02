/*
 * Wraps an ILogger so that Info and Error both print to standard output and log, while WriteInfo
 * and WriteError only log.
 */
using System;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Log;

namespace SyreVo.Main.LauncherCommon.Helpers {
    public class ConsoleLog<T> {
        private ILogger<T> logger;

        /// <summary>
        /// Gets its logger from the shared Logger factory; the other constructor takes one from the
        /// caller.
        /// </summary>
        public ConsoleLog() {
            logger = Logger.Create<T>();
        }

        public ConsoleLog(ILogger<T> logger) {
            this.logger = logger;
        }

        public void Info(string text) {
            Console.WriteLine(text);
            logger.LogInformation(text);
        }

        public void Error(string text) {
            Console.WriteLine(text);
            logger.LogError(text);
        }

        public void WriteInfo(string text) {
            logger.LogInformation(text);
        }

        public void WriteError(string text) {
            logger.LogError(text);
        }

    }
}
