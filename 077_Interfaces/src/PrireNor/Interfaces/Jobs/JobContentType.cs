namespace Prirenor.Interfaces.Jobs
{
    /// <summary>
    /// Specifies if the job has any kind of metadata
    /// </summary>
    public enum JobContentType
    {
        /// <summary>
        /// Job is undefined
        /// </summary>
        Undefined = -1,
        /// <summary>
        /// Job is data
        /// </summary>
        Data = 1,
        /// <summary>
        /// Job is metadata
        /// </summary>
        Metadata = 2
    }
}
