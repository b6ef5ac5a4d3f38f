namespace Prirenor.UtilCommon.Scheduler.Enum
{
    /// <summary>
    /// Describes the Schedule type
    /// </summary>

    public enum SchType : int
    {
        /// <summary>
        /// The none
        /// </summary>
        None = -1,
        /// <summary>
        /// The daily
        /// </summary>
        Daily = 1,
        /// <summary>
        /// The weekly
        /// </summary>
        Weekly = 2,
        /// <summary>
        /// The monthly
        /// </summary>
        Monthly = 3,
        /// <summary>
        /// The hourly
        /// </summary>
        Hourly = 4,
        /// <summary>
        /// The minutely
        /// </summary>
        Minutely = 5,
        // Run at start / only on demand (047's JobMapper maps them to and from the catalog).
        AUTO_RUN = 6,
        ON_DEMAND = 7,
    }
}
