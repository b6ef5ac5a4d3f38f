// Stand-in for RetryPolicy and RetryPolicy<T> of Enterprise Library 6's Transient Fault Handling
// block (not served by NuGet). ExecuteAction really retries: an exception that the detection
// strategy calls transient is retried while the retry strategy allows, waiting the interval it
// gives; any other exception, or the last one, goes to the caller.
using System;
using System.Threading;

namespace Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling
{
    public class RetryPolicy
    {
        public RetryPolicy(ITransientErrorDetectionStrategy errorDetectionStrategy, RetryStrategy retryStrategy)
        {
            if (errorDetectionStrategy == null) throw new ArgumentNullException("errorDetectionStrategy");
            if (retryStrategy == null) throw new ArgumentNullException("retryStrategy");
            ErrorDetectionStrategy = errorDetectionStrategy;
            RetryStrategy = retryStrategy;
        }

        public RetryStrategy RetryStrategy { get; private set; }

        public ITransientErrorDetectionStrategy ErrorDetectionStrategy { get; private set; }

        public void ExecuteAction(Action action)
        {
            if (action == null) throw new ArgumentNullException("action");
            ExecuteAction<object>(() => { action(); return null; });
        }

        public TResult ExecuteAction<TResult>(Func<TResult> func)
        {
            if (func == null) throw new ArgumentNullException("func");
            var shouldRetry = RetryStrategy.GetShouldRetry();
            var retryCount = 0;
            while (true)
            {
                Exception lastError;
                TimeSpan delay;
                try
                {
                    return func();
                }
                catch (Exception ex)
                {
                    lastError = ex;
                    if (!ErrorDetectionStrategy.IsTransient(lastError) || !shouldRetry(retryCount++, lastError, out delay))
                        throw;
                }
                if (delay.TotalMilliseconds < 0) delay = TimeSpan.Zero;
                if (retryCount > 1 || !RetryStrategy.FastFirstRetry)
                    Thread.Sleep(delay);
            }
        }
    }

    public class RetryPolicy<T> : RetryPolicy where T : ITransientErrorDetectionStrategy, new()
    {
        public RetryPolicy(RetryStrategy retryStrategy)
            : base(new T(), retryStrategy)
        {
        }
    }
}
