namespace Prirenor.Interfaces.Jobs
{
    /// <summary>
    /// Enum that contains the names of the available scheduler types
    /// </summary>
    public enum ESchedulerType
    {
        /// <summary>
        /// Values start at 1, so a default 0 matches no named scheduler type.
        /// </summary>
        OldVersion = 1,

        Hangfire = 2,

        // Both: the job is kept in the old scheduler and handed to Hangfire too (017's timer events).
        Dual = 3
    }
}
