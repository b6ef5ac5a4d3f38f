using System;

namespace Prirenor.BlobStorage
{
    /// <summary>
    /// Retry and time limits of the storage requests; a null time span sets no limit.
    /// </summary>
    public class RetryPolicyConfiguration
    {
        public RetryPolicyType RetryPolicyType { get; set; }

        public TimeSpan? MaximumExecutionTime { get; set; }

        public TimeSpan? ServerTimeout { get; set; }

        public int MaxAttempts { get; set; }

        public TimeSpan DeltaBackoff { get; set; }
    }
}
