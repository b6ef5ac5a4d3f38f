namespace Prirenor.Metadata.Adapter.Process
{
    /// <summary>
    /// Explicit values from 1; 0 has no named member.
    /// </summary>
    internal enum WorkflowAccessType
    {
        /// <summary>
        /// Cases for process type access.
        /// </summary>
        Process = 1,

        /// <summary>
        /// Cases for module type access.
        /// </summary>
        Module = 2,

        /// <summary>
        /// Cases for sub process type access.
        /// </summary>
        OnlySubProcess = 3
    }
}
