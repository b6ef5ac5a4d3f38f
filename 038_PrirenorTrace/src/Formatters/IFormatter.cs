using System.Diagnostics.CodeAnalysis;
using Prirenor.Trace;


namespace Prirenor.Trace.Formatters
{
	 /// <summary>
	/// Base interface for Formatters classes
	/// </summary>
	internal interface IFormatter
	{
		/// <summary>
		/// Format renders one entry as text; GetHeader gives the text that goes before the entries.
		/// </summary>
		string Format(LogEntry Entry);
		string GetHeader();
		/// <summary>
		/// IndentLevel is settable, so output may depend on state kept between calls.
		/// </summary>
		int IndentLevel { get; set; }
	}
}
