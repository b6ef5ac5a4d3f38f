namespace Prirenor.Interfaces.Jobs
{
    /// <summary>
    /// Job status.
    /// </summary>
    public enum JobStatus
    {
        /// <summary>
        /// Values start at 1, so default(JobStatus), which is 0, names no member.
        /// </summary>
        Waiting = 1,
        Executed = 2
    }
}
