namespace Prirenor.UtilCommon.Scheduler.Enum
{
    /// <summary>
    /// Describe the Content type of the Job
    /// </summary>
    public enum JobContentType: int
    {
        /// <summary>
        /// The undefined
        /// </summary>
        Undefined = -1,
        /// <summary>
        /// The data
        /// </summary>
        Data = 1,
        /// <summary>
        /// The metadata
        /// </summary>
        Metadata = 2,
    }
}
