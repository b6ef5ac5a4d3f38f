/*
 * Converts between monthly recurrence rule strings in the iCalendar RRULE style and the
 * string-valued MonthlyRecurrence model that the editor binds to. ToPresentationModel splits the
 * rule on ';' and fills the model field by field, using defaults for any part that is absent.
 * ToBusinessModel goes the other way, emitting either a BYDAY or a BYMONTHDAY clause depending on
 * ByMothDaySelected. The Ordinals and WeekDays enum names act as the shared vocabulary between the
 * two directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.Mappers
{
	class MonthlyRecurrenceMapper : IRecurrenceMapper
	{
		private const string RuleBegin = "FREQ=MONTHLY;";
		private const string Interval = "INTERVAL=";
		private const string ByDay = "BYDAY=";
		private const string ByMonthDay = "BYMONTHDAY=";
		
		public CalendarRecurrence ToPresentationModel(string ruleString)
		{
			var monthlyRecurrence = new MonthlyRecurrence();
			// Contains rather than StartsWith, so "FREQ=MONTHLY;" is accepted anywhere in the
			// string; a null, empty or non-monthly rule gets the default model.
			if (string.IsNullOrEmpty(ruleString) || !ruleString.Contains(RuleBegin))
			{
				monthlyRecurrence = this.BuildEmptyPresentationModel();
			}
			else
			{
				// "FREQ=MONTHLY;INTERVAL=2;BYDAY=1MO" gives the parts "FREQ=MONTHLY", "INTERVAL=2"
				// and "BYDAY=1MO", so Months becomes "2", ByMothDaySelected "False" and MonthDay
				// "1".
				var rule = ruleString.Split(';').ToList();
				GetMonthDayValue(monthlyRecurrence, rule);
				GetMonthsValue(monthlyRecurrence, rule);
				GetWeekDayAndOrdinalValue(rule, monthlyRecurrence);
			}

			return monthlyRecurrence;
		}

		public string ToBusinessModel(CalendarRecurrence recurrence)
		{
			var monthlyRecurrence = recurrence as MonthlyRecurrence;
			// The defaults are written into the caller's model itself, not into a copy.
			if (string.IsNullOrEmpty(monthlyRecurrence.MonthDay))
			{
				monthlyRecurrence.MonthDay = "1";
			}

			if (string.IsNullOrEmpty(monthlyRecurrence.Months))
			{
				monthlyRecurrence.Months = "1";
			}

			var recurrenceBuilder = new StringBuilder();
			
			recurrenceBuilder.Append(RuleBegin);
			
			// An interval of 1 is left out, so Months "1" with MonthDay "15" selected yields
			// "FREQ=MONTHLY;BYMONTHDAY=15".
			if (monthlyRecurrence.Months != "1")
			{
				recurrenceBuilder.Append(Interval);
				recurrenceBuilder.Append(monthlyRecurrence.Months + ";");
			}

			// For the weekday form, the Ordinal name is parsed to its enum's integer value and
			// prefixed to the two-letter day, for example Months "3" with WeekDay "TU" gives
			// "FREQ=MONTHLY;INTERVAL=3;BYDAY=<value>TU".
			if (!Convert.ToBoolean(monthlyRecurrence.ByMothDaySelected))
			{
				recurrenceBuilder.Append(ByDay);
				recurrenceBuilder.Append(((int)Enum.Parse(typeof(Ordinals), monthlyRecurrence.Ordinal)).ToString());
				recurrenceBuilder.Append(monthlyRecurrence.WeekDay);
			}
			else
			{
				recurrenceBuilder.Append(ByMonthDay);
				recurrenceBuilder.Append(monthlyRecurrence.MonthDay);
			}
					
			return recurrenceBuilder.ToString();
		}

		private MonthlyRecurrence BuildEmptyPresentationModel()
		{
			var monthlyRecurrence = new MonthlyRecurrence();
			
			monthlyRecurrence.ByMothDaySelected = true.ToString();
			monthlyRecurrence.MonthDay = "1";
			monthlyRecurrence.Months = "1";
			monthlyRecurrence.Ordinal = Ordinals.First.ToString();
			monthlyRecurrence.WeekDay = WeekDays.MO.ToString();

			return monthlyRecurrence;
		}

		private void GetWeekDayAndOrdinalValue(List<string> ruleParts, MonthlyRecurrence monthlyRecurrence)
		{
			var byDayString = GetRulePart(ByDay, ruleParts);
			if (byDayString != null)
			{
				byDayString = byDayString.Remove(0, ByDay.Length);
				// The last two characters are taken as the day code, and the rest as the numeric
				// ordinal: "2TU" gives WeekDay "TU" and ordinal "2".
				monthlyRecurrence.WeekDay = byDayString.Substring(byDayString.Length - 2);
				var ordinalString = byDayString.Remove(byDayString.Length - 2);
				// Ordinal becomes the name of the Ordinals member whose integer value matches.
				monthlyRecurrence.Ordinal = Enum.GetName(typeof(Ordinals), Convert.ToInt32(ordinalString));
			}
			else
			{
				monthlyRecurrence.WeekDay = WeekDays.MO.ToString();
				monthlyRecurrence.Ordinal = Ordinals.First.ToString();
			}
		}

		private void GetMonthsValue(MonthlyRecurrence monthlyRecurrence, List<string> ruleParts)
		{
			var monthString = this.GetRulePart(Interval, ruleParts);
			if (monthString != null)
			{
				monthlyRecurrence.Months = monthString.Remove(0, Interval.Length);
			}
			else
			{
				monthlyRecurrence.Months = "1";
			}
		}

		private void GetMonthDayValue(MonthlyRecurrence monthlyRecurrence, List<string> ruleParts)
		{
			var monthDayString = GetRulePart(ByMonthDay, ruleParts);
			if (monthDayString != null)
			{
				monthlyRecurrence.ByMothDaySelected = true.ToString();
				monthlyRecurrence.MonthDay = monthDayString.Remove(0, ByMonthDay.Length);
			}
			else
			{
				monthlyRecurrence.ByMothDaySelected = false.ToString();
				monthlyRecurrence.MonthDay = "1";
			}
		}

		private string GetRulePart(string ruleConstant, List<string> ruleParts)
		{
			// Returns the first part containing the prefix, or null when none does; "BYMONTHDAY="
			// does not contain "BYDAY=", so the two are not confused.
			return ruleParts.Find(p => p.Contains(ruleConstant));
		}
	}
}
