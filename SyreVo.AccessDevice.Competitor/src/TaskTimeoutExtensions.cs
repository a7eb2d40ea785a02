/*
 * Stops waiting on a task once a token is cancelled, without stopping the task itself. A
 * registration completes a helper task, and whichever task finishes first decides between throwing
 * and returning.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVo.AccessDevice.Competitor
{
    public static class TaskTimeoutExtensions
    {
        public static async Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<bool>();
            using (cancellationToken.Register(s => ((TaskCompletionSource<bool>)s).TrySetResult(true), tcs))
            {
                if (task != await Task.WhenAny(task, tcs.Task).ConfigureAwait(false))
                {
                    throw new OperationCanceledException(cancellationToken);
                }

                // Awaiting again rethrows the task's own exception if it failed.
                return await task;
            }
        }
    }
}
