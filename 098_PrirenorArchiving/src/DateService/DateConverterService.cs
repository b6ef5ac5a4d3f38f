/*
 * Converts DateTime values to and from the text form used for archived data, a fixed round-trip
 * pattern with seven fraction digits and the kind marker.
 */
using System;

namespace Prirenor.Archiving.DateService
{
	public class DateConverterService
	{
		const string DATETIME_ISO8601_FORMAT = "yyyy-MM-ddTHH:mm:ss.fffffffK";
		/// <summary>
		/// Strips double quotes and parses with the current culture, keeping the DateTime kind. It
		/// then formats and re-parses through the fixed pattern, so the result matches what
		/// ToArchivedDate writes.
		/// </summary>
		public DateTime FromArchivedDate(string stringDate)
		{
			return DateTime.ParseExact(DateTime.Parse(stringDate.Replace("\"", ""), System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.RoundtripKind).ToString(DATETIME_ISO8601_FORMAT, System.Globalization.CultureInfo.InvariantCulture) , DATETIME_ISO8601_FORMAT, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind);
		}

		public string ToArchivedDate(DateTime date)
		{
			return date.ToString(DATETIME_ISO8601_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
