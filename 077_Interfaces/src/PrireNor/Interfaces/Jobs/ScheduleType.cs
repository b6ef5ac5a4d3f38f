namespace Prirenor.Interfaces.Jobs
{
    /// <summary>
    /// Define the frecuency of a job execution.
    /// </summary>
    public enum ScheduleType
    {
        /// <summary>
        /// Values are set explicitly (4, 8, 16); 0, the default, names no member.
        /// </summary>
        Daily = 4,
        Weekly = 8,
        Monthly = 16
    }
}
