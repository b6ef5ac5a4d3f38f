namespace Prirenor.Trace
{
	/// <summary>
	/// Internal contract implemented by the trace listeners
	/// </summary>
	internal interface InternalTrace
	{
		/// <summary>
		/// Trace Manager
		/// </summary>
		TraceManager TraceManager { get; set; }

		/// <summary>
		/// Is Listening property
		/// </summary>
		bool IsListening { get; }

		/// <summary>
		/// WriteLine method
		/// </summary>
		/// <param name="value">traces</param>
		void WriteLine(object value);

        /// <summary>
        /// Implements Write functionality
        /// </summary>
        void Write(object value);

        /// <summary>
        /// Implements WriteIf functionality
        /// </summary>
        void WriteIf(bool condition, string message);
        /// <summary>
        /// Implements WriteLineIf functionality
        /// </summary>
        void WriteLineIf(bool condition, string message);
    }
}
