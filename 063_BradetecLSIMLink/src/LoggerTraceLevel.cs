namespace Bradetec.LSIM.Link
{
    /// <summary>
    /// Enumerates the model log levels. 
    /// </summary>
    /// <code language="c#">
    /// model.Logger.TraceLevel = LoggerTraceLevel.Off;
    /// </code>
    public enum LoggerTraceLevel
    {
        /// <summary>
        /// Corresponds to Java model file event "Off"
        /// </summary>
        Off,

        /// <summary>
        /// Corresponds to Java model file event "Error"
        /// </summary>
        Error,

        /// <summary>
        /// Corresponds to Java model file event "Warn"
        /// </summary>
        Warn,

        /// <summary>
        /// Corresponds to Java model file event "Info"
        /// </summary>
        Info,

        /// <summary>
        /// Corresponds to Java model file event "Verbose"
        /// </summary>
        Verbose
    }
}
