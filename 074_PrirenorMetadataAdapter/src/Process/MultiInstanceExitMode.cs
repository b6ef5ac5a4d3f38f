namespace Prirenor.Metadata.Adapter.Process
{
    /// <summary>
    /// Explicit values from 1 to 4; 0 has no named member.
    /// </summary>
    internal enum MultiInstanceExitMode
    {
        /// <summary>
        /// Waits until all tokens arrive.
        /// </summary>
        AllTokens = 1,

        /// <summary>
        /// Drive each token individually.
        /// </summary>
        EachToken = 2,

        /// <summary>
        /// Driven by a Boolean attribute.
        /// </summary>
        Variable = 3,

        /// <summary>
        /// Waits until 1 token arrives.
        /// </summary>
        One = 4
    }
}
