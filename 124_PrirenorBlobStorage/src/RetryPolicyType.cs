namespace Prirenor.BlobStorage
{
    /// <summary>
    /// How a failed storage request is retried: with a growing wait, a fixed wait, or not at all.
    /// </summary>
    public enum RetryPolicyType
    {
        ExponentialBackoff,
        Linear,
        NoRetry
    }
}
