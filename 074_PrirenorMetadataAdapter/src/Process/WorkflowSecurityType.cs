namespace Prirenor.Metadata.Adapter.Process
{
    /// <summary>
    /// Explicit values from 1; 0 has no named member.
    /// </summary>
    internal enum WorkflowSecurityType
    {
        /// <summary>
        /// Cases are visible for anyone.
        /// </summary>
        Public = 1,

        /// <summary>
        /// Cases are visible for only role can browser it.
        /// </summary>
        Private = 2,

        /// <summary>
        /// Case are visible in parent process.
        /// </summary>
        AsParent = 3
    }
}
