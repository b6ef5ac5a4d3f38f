using PrireNor.Defs;

namespace PrireNor.Log
{
    /// <summary>
    /// A log that can be written and committed
    /// </summary>
    public interface IPrireNorLog
    {
        /// <summary>
        /// Gets the state of the log.
        /// </summary>
        /// <returns></returns>
        LogState getState();

        /// <summary>
        /// Gets the type of the log.
        /// </summary>
        /// <returns></returns>
        LogType GetLogType();

        /// <summary>
        /// Writes the log.
        /// </summary>
        void write();

        /// <summary>
        /// Commits the log.
        /// </summary>
        void commit();
    }
}
