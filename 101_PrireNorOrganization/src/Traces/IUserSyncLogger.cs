
namespace PrireNor.Organization.Traces
{
    /// <summary>
    /// Trace output for user synchronisation, at three levels.
    /// </summary>
    public interface IUserSyncLogger
    {
        /// <summary>
        /// Method that writes information messages into event viewer trace
        /// </summary>
        /// <param name="message">Message text</param>
        void TraceInfo(string message);

        /// <summary>
        /// Method that writes warning messages into event viewer trace
        /// </summary>
        /// <param name="message">Message text</param>
        void TraceWarning(string message);

        /// <summary>
        /// Method that writes error messages into event viewer trace
        /// </summary>
        /// <param name="message">Message text</param>
        void TraceError(string message);
    }

}
