namespace Prirenor.Interfaces.Jobs
{
    /// <summary>
    /// If a Job can be executed several times in a day then this enum define how many times.
    /// </summary>
    public enum SubdayType
    {
        /// <summary>
        /// Once.
        /// </summary>
        Once = 1,

        /// <summary>
        /// Every n minutes.
        /// </summary>
        EveryNMinutes = 4,

        /// <summary>
        /// Every n hours.
        /// </summary>
        EveryNHours = 8
    }
}
