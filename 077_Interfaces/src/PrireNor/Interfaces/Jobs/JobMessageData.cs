using LanguageExt;

namespace Prirenor.Interfaces.Jobs
{
	/// <summary>
	///		Base data class for any custom data to be sent with the job trigger.
	///		Custom jobs should inherit from this class to add the requirements of the custom job data.
	/// </summary>
	public class JobMessageData : Record<JobMessageData>
	{
		/// <summary>
		/// Immutable record; equality compares the values of these fields.
		/// </summary>
		public readonly string JobJSCode;
		public readonly string CommaSeparatedRecipientIds;

		public JobMessageData( string jobJsCode, string commaSeparatedRecipientIds )
		{
			JobJSCode = jobJsCode;
			CommaSeparatedRecipientIds = commaSeparatedRecipientIds;
		}
	}
}
