namespace Prirenor.UtilCommon.Scheduler.Enum
{
    /// <summary>
    /// Describe the priority of the job
    /// </summary>
    public enum TaskPriority: int
    {
        /// <summary>
        /// The default
        /// </summary>
        Default = 0,
        /// <summary>
        /// The high
        /// </summary>
        High = 1,
        /// <summary>
        /// The above normal
        /// </summary>
        AboveNormal = 2,
        /// <summary>
        /// The normal
        /// </summary>
        Normal = 3,
        /// <summary>
        /// The below normal
        /// </summary>
        BelowNormal = 4,
        /// <summary>
        /// The low
        /// </summary>
        Low = 5,
    }
}
