using Vision.Settings;

namespace Vision.Trace.Formatters
{
    #region Class Header

    #endregion Class Header

    #region Class Body

    #region Interface
    /// <summary>
    /// Describes methods that an object must implement
    /// to be used as a formatter of log entries for a Logger instance.
    /// </summary>
    ///
    internal interface IFormatter
    {
        /// <summary>
            /// Formats a LogEntry instance into a string to be logged.
            /// </summary>
            ///
            /// <param name="entry">
            /// A <see cref="LogEntry"/> instance to be formatted.
            /// </param>
            ///
            /// <returns>
            /// A string representing the log data.
            /// </returns>
        ///
        /// <remarks>
        /// This method can be used for plug-ins and/or tests where
        /// the formatting of log entries need to be verified. Implementing
        /// classes must check the parameters before using
        /// and return null if any problems are found.
        /// </remarks>
        ///
        #region Text Based Sinks
		string Format(LogEntry Entry);
        #endregion

        #region Print header file
        
        /// <summary>
        /// The header is written once, when a daily log file is first created.
        /// </summary>
        string GetHeader();

        #endregion Print header file

        #region Indent Level
        /// <summary>
        /// The indent is shared by all tracers using this formatter. Begin increases it and End
        /// decreases it.
        /// </summary>
        int IndentLevel { get; set; }
        #endregion   Indent Level
    }
    #endregion

    #endregion Class Body
}
