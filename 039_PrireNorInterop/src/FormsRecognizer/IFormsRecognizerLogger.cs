namespace PrireNor.Interop.FormsRecognizer
{
    /// <summary>
    /// Logging sink for forms-recognition actions, with one method per severity level.
    /// </summary>
    public interface IFormsRecognizerLogger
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
