namespace Prirenor.Interfaces.Jobs
{
    /// <summary>
    /// Sch types
    /// </summary>
    public enum SchType
    {
        /// <summary>
        /// Invalid value
        /// </summary>
        None = -1,

        /// <summary>
        /// The job occurs daily
        /// </summary>
        Daily = 1,

        /// <summary>
        /// The job occurs weekly
        /// </summary>
        Weekly = 2,

        /// <summary>
        /// The job occurs monhtly
        /// </summary>
        Monthly = 3,

        /// <summary>
        /// The job occurs hourly
        /// </summary>
        Hourly = 4,

        /// <summary>
        /// The job occurs minutely
        /// </summary>
        Minutely = 5
    }
}
