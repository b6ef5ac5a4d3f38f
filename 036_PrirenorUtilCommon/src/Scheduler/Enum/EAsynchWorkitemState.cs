namespace Prirenor.UtilCommon.Scheduler.Enum
{
    /// <summary>
    /// Describe the possible status of the Execution
    /// </summary>
    public enum EAsynchWorkitemState : int
    {
        /// <summary>
        /// The proccessed
        /// </summary>
        Proccessed = 0,

        /// <summary>
        /// The inmediate processing
        /// </summary>
        ImmediateProcessing = 1,

        /// <summary>
        /// The batch processing
        /// </summary>
        BatchProcessing = 2,

        /// <summary>
        /// The queued for inmediate processing
        /// </summary>
        QueuedForInmediateProcessing = 3,

        /// <summary>
        /// The created
        /// </summary>
        Created = 4,

        // States 017 (the workflow engine) sets that no member above stands for
        Pending = 5,
        Ready = 6,
        Disabled = 7,
        WaitingRestart = 8,
        SupervisingProcess = 9,
    }
}
