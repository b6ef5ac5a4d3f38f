
namespace PrireNor.OAuth2.Traces
{
    /// <summary>
    /// Interface to implement the different cases for login when doing something with OAuth2
    /// </summary>
    public interface IOAuth2Logger
    {
        /// <summary>
        /// Log info messages
        /// </summary>
        /// <param name="message">Info message to log</param>
        void TraceInfo(string message);

        /// <summary>
        /// Log warning messages
        /// </summary>
        /// <param name="message">Warning message to log</param>
        void TraceWarning(string message);

        /// <summary>
        /// Log error messages
        /// </summary>
        /// <param name="message">Error message to log</param>
        void TraceError(string message);
    }
}
