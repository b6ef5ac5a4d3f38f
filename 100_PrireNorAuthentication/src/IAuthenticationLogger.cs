namespace PrireNor.Authentication
{
    /// <summary>
    /// Tracing sink used by the authentication components, kept separate from the authentication
    /// event log.
    /// </summary>
    public interface IAuthenticationLogger
    {
        /// <summary>
        /// Traces the info.
        /// </summary>
        /// <param name="message">The message.</param>
        void TraceInfo(string message);

        /// <summary>
        /// Traces the warning.
        /// </summary>
        /// <param name="message">The message.</param>
        void TraceWarning(string message);

        /// <summary>
        /// Traces the error.
        /// </summary>
        /// <param name="message">The message.</param>
        void TraceError(string message);
    }
}
