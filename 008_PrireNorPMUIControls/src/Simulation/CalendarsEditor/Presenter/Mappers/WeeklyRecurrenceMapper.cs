/*
 * Converts a weekly calendar recurrence between its presentation object and a rule string such as
 * FREQ=WEEKLY;INTERVAL=n;WKST=SU;BYDAY=MO,FR. ToBusinessModel builds the interval part and the
 * day-list part separately, and BuildFinalString joins them, dropping the BYDAY part when no day
 * is checked. ToPresentationModel splits the string on semicolons and reads the INTERVAL and BYDAY
 * segments back into the Weeks text and the seven day flags. Both directions use the same constant
 * tokens, so changing a token changes both the written and the parsed form.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.Mappers
{
    internal class WeeklyRecurrenceMapper : IRecurrenceMapper
    {
        #region Const

        private const string RuleBegin = "FREQ=WEEKLY;";
        private const string Interval = "INTERVAL=";
        /// <summary>
        /// The week start is always written as Sunday. It is never read back when parsing.
        /// </summary>
        private const string WeekStart = "WKST=SU";
        private const string ByDay = "BYDAY=";
        private const string SundayAbbreviation = "SU";
        private const string MondayAbbreviation = "MO";
        private const string TuesdayAbbreviation = "TU";
        private const string WednesdayAbbreviation = "WE";
        private const string ThursdayAbbreviation = "TH";
        private const string FridayAbbreviation = "FR";
        private const string SaturdayAbbreviation = "SA";

        #endregion const

        /// <summary>
        /// Expects a WeeklyRecurrence. Example: Weeks "2" with Monday and Friday checked gives
        /// FREQ=WEEKLY;INTERVAL=2;WKST=SU;BYDAY=MO,FR.
        /// </summary>
        public string ToBusinessModel(CalendarRecurrence recurrence)
        {
            WeeklyRecurrence weeklyRecurrence = recurrence as WeeklyRecurrence;

            // Writes the default back into the caller's object, so an empty Weeks becomes "1" on
            // the recurrence as well as in the rule.
            if (string.IsNullOrEmpty(weeklyRecurrence.Weeks))
            {
                weeklyRecurrence.Weeks = "1";
            }

            StringBuilder intervalString = BuildIntervalString(weeklyRecurrence);

            StringBuilder byDayString = BuildByDayString(weeklyRecurrence);

            StringBuilder endString = BuildFinalString(byDayString, intervalString);

            return endString.ToString();
        }

        public CalendarRecurrence ToPresentationModel(string weeklyRecurrenceString)
        {
            WeeklyRecurrence weeklyRecurrence = new WeeklyRecurrence();

            // A null, empty or non-weekly string yields an interval of one week and leaves every
            // day flag at the new object's default.
            if (string.IsNullOrEmpty(weeklyRecurrenceString) || !weeklyRecurrenceString.Contains(RuleBegin))
            {
                weeklyRecurrence.Weeks = "1";
            }
            else
            {
                // Each segment is searched on its own, so INTERVAL and BYDAY may appear in any
                // order.
                var stringsArray = weeklyRecurrenceString.Split(';').ToList();

                weeklyRecurrence.Weeks = GetWeeksValue(stringsArray);

                GetSelectedDays(weeklyRecurrence, stringsArray);
            }
            return weeklyRecurrence;
        }

        private StringBuilder BuildFinalString(StringBuilder byDayString, StringBuilder intervalString)
        {
            var weeklyRule = new StringBuilder();
            weeklyRule.Append(RuleBegin);
            weeklyRule.Append(intervalString + ";");
            weeklyRule.Append(WeekStart + ";");

            // With no day checked, BuildByDayString returns "BYDAY", which is one character
            // shorter than the "BYDAY=" token. That length marks the empty case.
            if (byDayString.Length != (ByDay.Length - 1))
            {
                weeklyRule.Append(byDayString);
            }
            else
            {
                // Removes the trailing semicolon after WKST=SU, giving
                // FREQ=WEEKLY;INTERVAL=2;WKST=SU.
                weeklyRule.Remove(weeklyRule.Length - 1, 1);
            }
            return weeklyRule;
        }

        private StringBuilder BuildByDayString(WeeklyRecurrence weeklyRecurrence)
        {
            var byDayString = new StringBuilder();

            byDayString.Append(ByDay);
            AddSelectedDays(weeklyRecurrence, byDayString);
            // Drops the last character, which is the comma after the final day. When no day was
            // added, the '=' is removed instead, which BuildFinalString relies on.
            byDayString.Remove(byDayString.Length - 1, 1);

            return byDayString;
        }
        private StringBuilder BuildIntervalString(WeeklyRecurrence weeklyRecurrence)
        {
            var intervalString = new StringBuilder();
            intervalString.Append(Interval);
            intervalString.Append(weeklyRecurrence.Weeks);

            return intervalString;
        }

        /// <summary>
        /// Days are appended Sunday first, in the same order as the WKST=SU week start, and each is
        /// followed by a comma.
        /// </summary>
        private void AddSelectedDays(WeeklyRecurrence weeklyRecurrence, StringBuilder byDayString)
        {
            if (weeklyRecurrence.Sunday)
            {
                byDayString.Append(SundayAbbreviation + ",");
            }
            if (weeklyRecurrence.Monday)
            {
                byDayString.Append(MondayAbbreviation + ",");
            }
            if (weeklyRecurrence.Tuesday)
            {
                byDayString.Append(TuesdayAbbreviation + ",");
            }
            if (weeklyRecurrence.Wednesday)
            {
                byDayString.Append(WednesdayAbbreviation + ",");
            }
            if (weeklyRecurrence.Thursday)
            {
                byDayString.Append(ThursdayAbbreviation + ",");
            }
            if (weeklyRecurrence.Friday)
            {
                byDayString.Append(FridayAbbreviation + ",");
            }
            if (weeklyRecurrence.SaturDay)
            {
                byDayString.Append(SaturdayAbbreviation + ",");
            }
        }

        private void GetSelectedDays(WeeklyRecurrence dailyRecurrence, List<string> stringsArray)
        {
            // The first segment containing "BYDAY=" is used. Without one, every day flag keeps its
            // value.
            string byDay = stringsArray.Find(s => s.Contains(ByDay));

            if (byDay != null)
            {
                string selectedDays = byDay.Substring(byDay.IndexOf(ByDay) + ByDay.Length);
                AssignDaysCheckedValue(dailyRecurrence, selectedDays);
            }
        }

        private void AssignDaysCheckedValue(WeeklyRecurrence dailyRecurrence, string selectedDays)
        {
            // Matching is exact and case-sensitive per comma-separated item. Example: "SU,SA" sets
            // Sunday and SaturDay, while "mo" sets nothing. Flags for days that are absent are
            // never cleared.
            List<string> selectedDaysArray = selectedDays.Split(',').ToList();
            if (selectedDaysArray.Contains(SundayAbbreviation))
            {
                dailyRecurrence.Sunday = true;
            }
            if (selectedDaysArray.Contains(MondayAbbreviation))
            {
                dailyRecurrence.Monday = true;
            }
            if (selectedDaysArray.Contains(TuesdayAbbreviation))
            {
                dailyRecurrence.Tuesday = true;
            }
            if (selectedDaysArray.Contains(WednesdayAbbreviation))
            {
                dailyRecurrence.Wednesday = true;
            }
            if (selectedDaysArray.Contains(ThursdayAbbreviation))
            {
                dailyRecurrence.Thursday = true;
            }
            if (selectedDaysArray.Contains(FridayAbbreviation))
            {
                dailyRecurrence.Friday = true;
            }
            if (selectedDaysArray.Contains(SaturdayAbbreviation))
            {
                dailyRecurrence.SaturDay = true;
            }
        }

        /// <summary>
        /// Returns everything after "INTERVAL=" in the first matching segment, unparsed. For
        /// example, INTERVAL=3 gives "3". Rules written by ToBusinessModel always carry this
        /// segment.
        /// </summary>
        private string GetWeeksValue(List<string> stringsArray)
        {
            string interval = stringsArray.Find(s => s.Contains(Interval));
            string weeks = interval.Substring(interval.IndexOf(Interval) + Interval.Length);

            return weeks;
        }
    }
}
