/*
 * Translates the end condition of a recurrence rule between the calendar view model and the
 * rule-string text. The end condition is forever, a COUNT of occurrences or an UNTIL date.
 * ToBusinessModel builds a ";COUNT=n" or ";UNTIL=date" fragment, or an empty string for forever.
 * ToPresentationModel starts from a default model and overwrites it with whichever part the rule
 * string carries. Dates travel as compact "yyyyMMddTHHmmss" text and are held in the view model as
 * separate string fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.Mappers
{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
	class RecurrenceRangeMapper : IRecurrenceRangeMapper
	{
		#region Constants

		private const string CountString = "COUNT=";
		private const string UntilString = "UNTIL=";

		#endregion

		#region IRecurrenceRangeMapper Members

		/// <summary>
		/// Returns a fragment with a leading ';' or an empty string. A range type matching none of
		/// the three cases also yields an empty string.
		/// </summary>
		public string ToBusinessModel(CalendarRecurrenceRange calendarRecurrenceRange)
		{
			string recurrenceRange = string.Empty;

			if (calendarRecurrenceRange.RangeTypeSelected == RecurrenceRangeType.Forever.ToString())
			{
				recurrenceRange = string.Empty;
			}
			else if (calendarRecurrenceRange.RangeTypeSelected == RecurrenceRangeType.Ocurrences.ToString())
			{
				// An empty occurrence count is written back into the caller's model as "1" before
				// the fragment is built. This way the view model and the produced "COUNT=1" stay
				// in agreement.
				if (string.IsNullOrEmpty(calendarRecurrenceRange.Occurrences))
				{
					calendarRecurrenceRange.Occurrences = "1";
				}

				recurrenceRange = String.Format(";COUNT={0}", calendarRecurrenceRange.Occurrences);
			}
			else if (calendarRecurrenceRange.RangeTypeSelected == RecurrenceRangeType.Until.ToString())
			{
				recurrenceRange = String.Format(";UNTIL={0}", GetISO8601Date(calendarRecurrenceRange.UntilDateTime));
			}

			return recurrenceRange;
		}

		/// <summary>
		/// A null or empty rule leaves the defaults: forever, 10 occurrences, and an until date one
		/// month from now.
		/// </summary>
		public CalendarRecurrenceRange ToPresentationModel(string ruleString)
		{
			CalendarRecurrenceRange calendarRecurrenceRange = GetEmptyViewModel();

			if (!string.IsNullOrEmpty(ruleString))
			{
				var recurrenceRangeValues = ruleString.Split(new[] { ';' }).ToList();

				// Find returns the first segment that contains the prefix, or null if none does.
				var recurrenceRangeNumber = recurrenceRangeValues.Find(p => p.Contains(CountString));
				var recurrenceRangeDate = recurrenceRangeValues.Find(p => p.Contains(UntilString));

                // COUNT wins if both parts are present. The value is taken by cutting the prefix
                // length from the start of the segment.
                if (recurrenceRangeNumber != null)
                {
                    calendarRecurrenceRange.Occurrences = recurrenceRangeNumber.Remove(0, CountString.Length);
                    calendarRecurrenceRange.RangeTypeSelected = RecurrenceRangeType.Ocurrences.ToString();
                }
                else if (recurrenceRangeDate != null)
                {
                    calendarRecurrenceRange.UntilDateTime = GetDateTimePresentaionModel(recurrenceRangeDate.Remove(0, UntilString.Length));
                    calendarRecurrenceRange.RangeTypeSelected = RecurrenceRangeType.Until.ToString();
                }
			}

			return calendarRecurrenceRange;
		}

		#endregion

		#region Helper Methods

		private CalendarDateTimeModel GetDefaultDateTimeViewModel()
		{
			// The date is formatted and re-parsed, so the same string splitter that fills the
			// model from rule text also builds this default.
			var someDate = DateTime.Now.AddMonths(1);
			return GetDateTimePresentaionModel(someDate.ToString("yyyyMMddTHHmmss", CultureInfo.InvariantCulture));
		}

		private CalendarRecurrenceRange GetEmptyViewModel()
		{
			CalendarRecurrenceRange calendarRecurrenceRange = new CalendarRecurrenceRange();

			// These defaults are only seen in the editor until the user or a parsed rule replaces
			// them.
			calendarRecurrenceRange.Occurrences = "10";
			calendarRecurrenceRange.RangeTypeSelected = RecurrenceRangeType.Forever.ToString();


			calendarRecurrenceRange.UntilDateTime = GetDefaultDateTimeViewModel();

			return calendarRecurrenceRange;
		}

		/// <summary>
		/// Each string field must parse as an integer and form a valid date. Otherwise Convert or
		/// the DateTime constructor throws.
		/// </summary>
		private string GetISO8601Date(CalendarDateTimeModel untilDateTime)
		{
			var intDate = new DateTime(Convert.ToInt32(untilDateTime.Year), Convert.ToInt32(untilDateTime.Month), Convert.ToInt32(untilDateTime.Day), Convert.ToInt32(untilDateTime.Hours), Convert.ToInt32(untilDateTime.Minutes), Convert.ToInt32(untilDateTime.Seconds));

			return intDate.ToString("yyyyMMddTHHmmss", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The fields are kept as zero-padded substrings, so month 3 arrives as "03". The input
		/// needs a 'T' and at least 8 date and 6 time characters.
		/// </summary>
		private CalendarDateTimeModel GetDateTimePresentaionModel(string iso8601DateTime)
		{
            var calendarDateTimeModel = new CalendarDateTimeModel();

            var datetimeArray = iso8601DateTime.Split(new[] { 'T' });
            string datePart = datetimeArray[0];
            string timePart = datetimeArray[1];

            calendarDateTimeModel.Year = datePart.Substring(0, 4);
            calendarDateTimeModel.Month = datePart.Substring(4, 2);
            calendarDateTimeModel.Day = datePart.Substring(6, 2);

            calendarDateTimeModel.Hours = timePart.Substring(0, 2);
            calendarDateTimeModel.Minutes = timePart.Substring(2, 2);
            calendarDateTimeModel.Seconds = timePart.Substring(4, 2);

            return calendarDateTimeModel;
		}
		#endregion
	}
}
