/*
 * Converts between iCalendar-style yearly RRULE strings, such as
 * FREQ=YEARLY;INTERVAL=2;BYMONTHDAY=15;BYMONTH=3, and the YearlyRecurrence presentation model used
 * by the calendars editor. ToPresentationModel splits the rule on semicolons and then runs a fixed
 * chain of setters. Each setter looks up one part by name through GetRulePart and falls back to a
 * default when that part is absent. ToBusinessModel goes the other way: it always emits
 * FREQ=YEARLY, adds INTERVAL only when the interval is above one, and then adds a day part plus a
 * BYMONTH part chosen by SelectedMonthRule. The mapper holds no state of its own, so each call
 * works only on its arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.Mappers
{
    /// <summary> YearlyRecurrenceMapper class.</summary>
    internal class YearlyRecurrenceMapper : IRecurrenceMapper
    {
        /// <summary> Frequency.</summary>
        private const string FREQUENCY = "FREQ=YEARLY";
        
        /// <summary> Interval.</summary>
        private const string INTERVAL = "INTERVAL=";
        
        /// <summary> By day.</summary>
        private const string BYDAY = "BYDAY=";
        
        /// <summary> By month.</summary>
        private const string BYMONTH = "BYMONTH=";
        
        /// <summary> By month day.</summary>
        private const string BYMONTHDAY = "BYMONTHDAY=";

        #region Public Methods
        
        /// <summary>To presentation model.</summary>
        /// <param name="rrule">Rec rule rule.</param>
        /// <returns>CalendarRecurrence object for presentation.</returns>
        public CalendarRecurrence ToPresentationModel(string rrule)
        {
            // Starts from an empty model that the setters below fill in field by field.
            var yearlyRecurrence = new YearlyRecurrence();

            // A null or empty rule, or one without the yearly frequency part, gives the full
            // default model rather than a partial parse.
            if (string.IsNullOrEmpty(rrule) || !rrule.Contains(FREQUENCY))
            {
                yearlyRecurrence = CreateDefaultYearlyRecurrence();
            }
            else
            {
                // Splitting on ';' turns a rule like FREQ=YEARLY;BYDAY=2MO;BYMONTH=5 into three
                // NAME=VALUE parts that GetRulePart can search.
                var rruleParts = rrule.Split(';').ToList();
                // Decides which month field BYMONTH fills; it follows the selected rule, which stays
                // month-day unless a BYDAY part exists.
                var createByMonthDay = GetRulePart(rruleParts, BYDAY) == null;

                // The order matters here: SetRuleByDaysOfTheMonth always sets SelectedMonthRule to
                // BYMONTHDAY, and SetRuleByWeekDays then replaces it with BYDAY only when that
                // part exists. Swapping the two calls would lose the week-day selection.
                SetYearsInterval(yearlyRecurrence, rruleParts);
                SetRuleByDaysOfTheMonth(yearlyRecurrence, rruleParts);
                SetRuleByWeekDays(yearlyRecurrence, rruleParts);
                SetMonth(yearlyRecurrence, rruleParts, createByMonthDay);
            }

            return yearlyRecurrence;
        }
        
        /// <summary>To business model.</summary>
        /// <param name="calendarRecurrence">Recurrence for the calendar.</param>
        /// <returns>RRULE string.</returns>
        public string ToBusinessModel(CalendarRecurrence calendarRecurrence)
        {
            // The model is written back in place, so empty Years and MonthDay values are set to
            // "1" on the caller's own object.
            var yearlyRecurrence = calendarRecurrence as YearlyRecurrence;
            if (String.IsNullOrEmpty(yearlyRecurrence.Years))
            {
                yearlyRecurrence.Years = "1";
            }

            if (string.IsNullOrEmpty(yearlyRecurrence.MonthDay))
            {
                yearlyRecurrence.MonthDay = "1";
            }

            var stringBuilder = new StringBuilder();
            stringBuilder.Append(FREQUENCY);

            // A Years value that does not parse leaves yearsInterval at 0, which, like 1, adds no
            // INTERVAL part. For Years "3" the builder becomes FREQ=YEARLY;INTERVAL=3.
            int yearsInterval;
            int.TryParse(yearlyRecurrence.Years, out yearsInterval);

            switch (yearsInterval)
            {
                case 0:
                case 1:
                    break;
                default:
                    string interval = string.Format("{0}{1}", INTERVAL, yearsInterval);
                    stringBuilder.Append(string.Format(";{0}", interval));
                    break;
            }

            string rulesPart = string.Empty;
            string daysOfTheMonthRulePart = string.Empty;
            string byMonthRulePart = string.Empty;
            // SelectedMonthRule is compared with the constant names stripped of '=', so it must
            // hold exactly "BYDAY" or "BYMONTHDAY". Any other value emits no day part and no month
            // part.
            if (yearlyRecurrence.SelectedMonthRule == BYDAY.Replace("=", string.Empty))
            {
                // Enum.Parse accepts either an Ordinals name or a numeric string, and the ordinal
                // is written as its integer directly followed by the week-day code. A
                // SelectedOrdinal of "2" with SelectedWeekDay "MO" gives BYDAY=2MO.
                daysOfTheMonthRulePart = string.Format("{0}{1}{2}",
                   BYDAY, (int)System.Enum.Parse(typeof(Ordinals), yearlyRecurrence.SelectedOrdinal), yearlyRecurrence.SelectedWeekDay);
                // The month is likewise parsed from a Months name or number and emitted as its
                // integer, so BYMONTH always carries a number whichever form the model holds.
                byMonthRulePart = string.Format("{0}{1}", BYMONTH,
                    (int)System.Enum.Parse(typeof(Months), yearlyRecurrence.ByDayMonthNumber));

                rulesPart = string.Format("{0};{1}", daysOfTheMonthRulePart, byMonthRulePart);
            }
            else if (yearlyRecurrence.SelectedMonthRule == BYMONTHDAY.Replace("=", string.Empty))
            {
                // MonthDay is copied as text with no range check; for MonthDay "15" the part is
                // BYMONTHDAY=15.
                daysOfTheMonthRulePart = string.Format("{0}{1}", BYMONTHDAY, yearlyRecurrence.MonthDay);
                byMonthRulePart = string.Format("{0}{1}", BYMONTH,
                    (int)System.Enum.Parse(typeof(Months), yearlyRecurrence.ByMonthDayMonthNumber));

                rulesPart = string.Format("{0};{1}", daysOfTheMonthRulePart, byMonthRulePart);
            }

            // rulesPart stays empty only when neither rule matched, leaving just the frequency and
            // any interval.
            if (!string.IsNullOrEmpty(rulesPart))
            {
                stringBuilder.Append(string.Format(";{0}", rulesPart));
            }

            return stringBuilder.ToString();
        }
        #endregion

        #region Private Methods
        
        /// <summary>Creates the default yearly recurrence.</summary>
        /// <returns>A yearly recurrence.</returns>
        private YearlyRecurrence CreateDefaultYearlyRecurrence()
        {
            // The defaults repeat every year on day 1 of the BYMONTHDAY month, with the week-day
            // alternative preset to Ordinals.First and SU. The month and ordinal fields hold
            // numeric strings made by parsing the enum names back to their integers.
            // ToBusinessModel's Enum.Parse accepts these numbers as well as the names that the
            // parse path writes.
            var returnValue = new YearlyRecurrence
            {
                Years = "1",
                SelectedMonthRule = BYMONTHDAY.Replace("=", string.Empty),
                ByMonthDayMonthNumber = ((int)System.Enum.Parse(typeof(Months), Months.January.ToString())).ToString(),
                MonthDay = "1",
                SelectedOrdinal = ((int)System.Enum.Parse(typeof(Ordinals), Ordinals.First.ToString())).ToString(),
                SelectedWeekDay = WeekDays.SU.ToString(),
                ByDayMonthNumber = ((int)System.Enum.Parse(typeof(Months), Months.January.ToString())).ToString()
            };
            return returnValue;
        }
        
        /// <summary>Sets the years interval.</summary>
        /// <param name="yearlyRecurrence">Instance of YearlyRecurrence to set years interval.</param>
        /// <param name="rruleParts">List of rules to use to configure yearly recurrence.</param>
        private void SetYearsInterval(YearlyRecurrence yearlyRecurrence, List<string> rruleParts)
        {            
            // A part such as INTERVAL=3 gives Years "3"; the text after '=' is kept as it is and
            // is not checked here.
            var yearInterval = GetRulePart(rruleParts, INTERVAL);
            if (yearInterval != null)
            {
                yearlyRecurrence.Years = yearInterval.Split('=')[1];
            }
            else
            {
                yearlyRecurrence.Years = "1";
            }
        }

        /// <summary>Sets the rule by days of the month.</summary>
        /// <param name="yearlyRecurrence">Yearly recurrence to configure.</param>
        /// <param name="rruleParts">The parts of the rruleParts.</param>
        private void SetRuleByDaysOfTheMonth(YearlyRecurrence yearlyRecurrence, List<string> rruleParts)
        {
            var ruleByDaysOfTheMonth = GetRulePart(rruleParts, BYMONTHDAY);
            // SelectedMonthRule is set to BYMONTHDAY unconditionally, so the model has a rule even
            // when the RRULE has neither day part. MonthDay falls back to "1" when BYMONTHDAY is
            // absent.
            yearlyRecurrence.SelectedMonthRule = BYMONTHDAY.Replace("=", string.Empty);

            if (ruleByDaysOfTheMonth != null)
            {
                yearlyRecurrence.MonthDay = ruleByDaysOfTheMonth.Split('=')[1];
            }
            else
            {
                yearlyRecurrence.MonthDay = "1";
            }
        }

        /// <summary>Sets the rule by week days.</summary>
        /// <param name="yearlyRecurrence">Yearly recurrence to set rule by week day.</param>
        /// <param name="rruleParts">The parts of the rrule.</param>
        private void SetRuleByWeekDays(YearlyRecurrence yearlyRecurrence, List<string> rruleParts)
        {
            var ruleByWeekDays = GetRulePart(rruleParts, BYDAY);

            // Ordinal and week day are reset to the name of Ordinals value 1 and SU before the
            // part is read, so they hold defaults when no BYDAY part exists.
            yearlyRecurrence.SelectedOrdinal = System.Enum.GetName(typeof(Ordinals), 1);
            yearlyRecurrence.SelectedWeekDay = WeekDays.SU.ToString();

            if (ruleByWeekDays != null)
            {
                // The text before '=' is exactly "BYDAY", which matches the comparison
                // ToBusinessModel makes when mapping back.
                yearlyRecurrence.SelectedMonthRule = ruleByWeekDays.Split('=')[0];
                SetWeekDay(yearlyRecurrence, ruleByWeekDays.Split('=')[1]);
            }
        }

        /// <summary>Sets the week day.</summary>
        /// <param name="yearlyRecurrence">The yearly recurrence.</param>
        /// <param name="weekDay">The week day.</param>
        private void SetWeekDay(YearlyRecurrence yearlyRecurrence, string weekDay)
        {
            // A leading minus makes the ordinal two characters long, so "-1SU" gives ordinal -1
            // and day SU, while "2MO" gives ordinal 2 and day MO. Only one digit after any sign is
            // read, and Enum.GetName returns null when the number is not an Ordinals value.
            if (weekDay.StartsWith("-"))
            {
                yearlyRecurrence.SelectedOrdinal = System.Enum.GetName(typeof(Ordinals), Convert.ToInt32(weekDay.Substring(0, 2)));
                yearlyRecurrence.SelectedWeekDay = weekDay.Substring(2);
            }
            else
            {
                yearlyRecurrence.SelectedOrdinal = System.Enum.GetName(typeof(Ordinals), Convert.ToInt32(weekDay.Substring(0, 1)));
                yearlyRecurrence.SelectedWeekDay = weekDay.Substring(1);
            }
        }

        /// <summary>Sets the month.</summary>
        /// <param name="yearlyRecurrence">The yearly recurrence.</param>
        /// <param name="rruleParts">The rrule parts.</param>
        /// <param name="byDaysOfTheMonth">True if by days of the month, false if not.</param>
        private void SetMonth(YearlyRecurrence yearlyRecurrence, List<string> rruleParts, bool byDaysOfTheMonth)
        {            
            // Both month fields start at the name of Months value 1, and only the field for the
            // selected rule is replaced from BYMONTH. For example, BYMONTH=5 under a BYDAY rule
            // sets ByDayMonthNumber to the name of Months value 5, and ByMonthDayMonthNumber keeps
            // the default.
            var monthRule = GetRulePart(rruleParts, BYMONTH);

            yearlyRecurrence.ByMonthDayMonthNumber = System.Enum.GetName(typeof(Months), 1);
            yearlyRecurrence.ByDayMonthNumber = System.Enum.GetName(typeof(Months), 1);

            if (monthRule != null)
            {
                if (byDaysOfTheMonth)
                {
                    yearlyRecurrence.ByMonthDayMonthNumber = System.Enum.GetName(typeof(Months), Convert.ToInt32(monthRule.Split('=')[1]));
                }
                else
                {
                    yearlyRecurrence.ByDayMonthNumber = System.Enum.GetName(typeof(Months), Convert.ToInt32(monthRule.Split('=')[1]));
                }
            }
        }

        /// <summary>Gets the rule part.</summary>
        /// <param name="rruleParts">The parts of the rruleParts.</param>
        /// <param name="ruleName">The rule name.</param>
        /// <returns>The rule part.</returns>
        private string GetRulePart(List<string> rruleParts, string ruleName)
        {            
            // Returns the first part whose text contains ruleName, or null when none does. The
            // match is a substring test, not an exact name comparison.
            return rruleParts.Find(rrulePart => rrulePart.Contains(ruleName));
        }
    #endregion
    }
}
