/*
 * Runs an action with an optional limit in seconds. With a positive limit the action runs on a
 * background thread, and a cancellation callback aborts that thread once the limit passes. The
 * caller blocks on Join, and an exception caught in the action is rethrown on the caller's thread.
 * A zero or negative limit runs the action inline.
 */
using System;
using System.Threading;

namespace PrireNor.Scheduler.Execution
{
    public static class JobTimeoutController
    {
        public static void StartTimeoutController(Action methodCall, int timeout)
        {
            if (timeout > 0)
            {
                var cancellationTokenSource = new CancellationTokenSource();
                var traceTimeout = TimeSpan.FromSeconds(timeout);

                cancellationTokenSource.CancelAfter(traceTimeout);
                var cancellationToken = cancellationTokenSource.Token;
                Exception exception = null;

                var processThread = new Thread(() =>
                {
                    try
                    {
                        methodCall();
                    }
                    catch (Exception e)
                    {
                        exception = e;
                    }
                })
                {
                    // A background thread cannot keep the process alive on shutdown.
                    IsBackground = true
                };

                processThread.Start();
                // The callback fires when the token cancels after the limit, or at once if that
                // has already happened.
                cancellationToken.Register(() =>
                {
                    if (processThread != null && processThread.IsAlive)
                    {
                        processThread.Abort();
                    }
                });

                processThread.Join();

                if (exception != null)
                {
                    throw exception;
                }
            }
            else
            {
                methodCall();
            }
        }
    }
}
