// Stand-in for the retry strategies of Enterprise Library 6's Transient Fault Handling block
// (not served by NuGet): RetryStrategy, FixedInterval and Incremental, with the same meaning of
// their arguments (retry count, first interval, increment).
using System;

namespace Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling
{
    /// <summary>
    /// Tells whether another retry is due after retryCount failed retries, and the wait before it.
    /// </summary>
    public delegate bool ShouldRetry(int retryCount, Exception lastException, out TimeSpan delay);

    public abstract class RetryStrategy
    {
        public const int DefaultClientRetryCount = 10;
        public static readonly TimeSpan DefaultRetryInterval = TimeSpan.FromSeconds(1.0);
        public static readonly TimeSpan DefaultRetryIncrement = TimeSpan.FromSeconds(1.0);
        public const bool DefaultFirstFastRetry = true;

        protected RetryStrategy(string name, bool firstFastRetry)
        {
            Name = name;
            FastFirstRetry = firstFastRetry;
        }

        /// <summary>
        /// When true the first retry is made at once, without waiting.
        /// </summary>
        public bool FastFirstRetry { get; set; }

        public string Name { get; private set; }

        public abstract ShouldRetry GetShouldRetry();
    }

    /// <summary>
    /// Retries retryCount times, waiting retryInterval before each retry.
    /// </summary>
    public class FixedInterval : RetryStrategy
    {
        private readonly int retryCount;
        private readonly TimeSpan retryInterval;

        public FixedInterval(int retryCount, TimeSpan retryInterval)
            : this(null, retryCount, retryInterval, DefaultFirstFastRetry)
        {
        }

        public FixedInterval(string name, int retryCount, TimeSpan retryInterval, bool firstFastRetry)
            : base(name, firstFastRetry)
        {
            if (retryCount < 0) throw new ArgumentOutOfRangeException("retryCount");
            if (retryInterval.Ticks < 0) throw new ArgumentOutOfRangeException("retryInterval");
            this.retryCount = retryCount;
            this.retryInterval = retryInterval;
        }

        public override ShouldRetry GetShouldRetry()
        {
            return delegate(int currentRetryCount, Exception lastException, out TimeSpan interval)
            {
                if (currentRetryCount < retryCount)
                {
                    interval = retryInterval;
                    return true;
                }
                interval = TimeSpan.Zero;
                return false;
            };
        }
    }

    /// <summary>
    /// Retries retryCount times; the wait is initialInterval, growing by increment at each retry.
    /// </summary>
    public class Incremental : RetryStrategy
    {
        private readonly int retryCount;
        private readonly TimeSpan initialInterval;
        private readonly TimeSpan increment;

        public Incremental(int retryCount, TimeSpan initialInterval, TimeSpan increment)
            : this(null, retryCount, initialInterval, increment, DefaultFirstFastRetry)
        {
        }

        public Incremental(string name, int retryCount, TimeSpan initialInterval, TimeSpan increment, bool firstFastRetry)
            : base(name, firstFastRetry)
        {
            if (retryCount < 0) throw new ArgumentOutOfRangeException("retryCount");
            if (initialInterval.Ticks < 0) throw new ArgumentOutOfRangeException("initialInterval");
            if (increment.Ticks < 0) throw new ArgumentOutOfRangeException("increment");
            this.retryCount = retryCount;
            this.initialInterval = initialInterval;
            this.increment = increment;
        }

        public override ShouldRetry GetShouldRetry()
        {
            return delegate(int currentRetryCount, Exception lastException, out TimeSpan retryInterval)
            {
                if (currentRetryCount < retryCount)
                {
                    retryInterval = TimeSpan.FromMilliseconds(initialInterval.TotalMilliseconds + increment.TotalMilliseconds * currentRetryCount);
                    return true;
                }
                retryInterval = TimeSpan.Zero;
                return false;
            };
        }
    }
}
