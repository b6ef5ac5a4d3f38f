namespace PrireNor.Interop.SapCloud
{
    /// <summary>
    /// Logging sink for cloud ERP actions, with one method per severity level.
    /// </summary>
    public interface ISapCPLogger
    {
        /// <summary>
        /// Traces the info.
        /// </summary>
        /// <param name="message">Message</param>
        void TraceInfo(string message);

        /// <summary>
        /// Traces the warning.
        /// </summary>
        /// <param name="message">Message</param>
        void TraceWarning(string message);

        /// <summary>
        /// Traces the error.
        /// </summary>
        /// <param name="message">Message</param>
        void TraceError(string message);
    }
}
