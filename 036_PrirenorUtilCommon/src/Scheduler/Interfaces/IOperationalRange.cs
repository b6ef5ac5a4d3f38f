namespace Prirenor.UtilCommon.Scheduler.Interfaces
{
    /// <summary>
    /// Describe the Behavior that a class that could be used to determinate if is on a range of time 
    /// </summary>
    public interface IOperationalRange
    {
        /// <summary>
        /// Determines whether [is in active time range].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is in active time range]; otherwise, <c>false</c>.
        /// </returns>
        bool InActiveTimeRange();
    }
}
