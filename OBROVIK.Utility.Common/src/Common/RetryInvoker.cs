using System;
using System.Threading;

namespace OBROVIK.Utility.Common.Common
{
    public static class RetryInvoker
    {
        /// <summary>
        /// Runs <paramref name="operation"/> up to <paramref name="attempts"/> times, waiting <paramref name="interval"/>
        /// between runs, until <paramref name="isDone"/> accepts its result. False when no run was accepted.
        /// </summary>
        public static bool InvokeOperation<T>(Func<T> operation, TimeSpan interval, int attempts, Func<T, bool> isDone)
        {
            for (int attempt = 0; attempt < attempts; attempt++)
            {
                if (attempt > 0)
                {
                    Thread.Sleep(interval);
                }
                if (isDone(operation()))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
