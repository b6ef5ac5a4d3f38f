namespace Prirenor.BusinessEntities.Processes
{
    /// <summary>
    /// Determine the application to run this workflow.
    /// </summary>
    public enum WorkflowAccessType
    {
        /// <summary>
        /// Process type: Run from the process module
        /// </summary>
        Process = 1,

        /// <summary>
        /// Module type: Run from the modules library, available to be used within other processes
        /// </summary>
        Module = 2,

        /// <summary>
        /// OnlySubprocess type: It is no visible while opening a case.
        /// </summary>
        OnlySubProcess = 3
    }
}
