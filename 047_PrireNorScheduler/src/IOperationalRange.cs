using Prirenor.Log;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// This class defines if the execution must be executed in a correct range
    /// </summary>
    public interface IOperationalRange
    {
        #region Methods

        /// <summary>
        /// This returns true when execution is currently allowed by the configured time range.
        /// </summary>
        bool InActiveTimeRange();

        #endregion
    }
}
