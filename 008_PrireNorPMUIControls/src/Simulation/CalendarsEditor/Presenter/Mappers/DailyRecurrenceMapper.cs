/*
 * Converts daily calendar recurrences between the presentation model and a rule string of the form
 * FREQ=DAILY;INTERVAL=n. Writing joins the fixed prefix with the day count. Reading searches the
 * split rule for its interval part, and falls back to an interval of "1" when the rule is empty,
 * is not daily, or has no interval.
 */
namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.Mappers
{
    using System;
    using System.Linq;
    using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel;

    internal class DailyRecurrenceMapper : IRecurrenceMapper
    {
        private const string RuleBegin = "FREQ=DAILY;";
        private const string IntervalString = "INTERVAL=";

        public string ToBusinessModel(CalendarRecurrence recurrence)
        {
            var dailyRecurrence = recurrence as DailyRecurrence;

            // An empty day count is replaced by "1" on the passed object itself, so the caller's
            // model changes too.
            if (string.IsNullOrEmpty(dailyRecurrence.Days))
                dailyRecurrence.Days = "1";
                        
            return RuleBegin + IntervalString + dailyRecurrence.Days;
        }

        public CalendarRecurrence ToPresentationModel(string ruleString)
        {
            var dailyRecurrence = new DailyRecurrence();

            if (string.IsNullOrEmpty(ruleString) || !ruleString.Contains(RuleBegin))
            {
                //default configuration
                dailyRecurrence.Days = "1";
            }
            else
            {
                var propertiesList = ruleString.Split(';').ToList<string>();
                var intervalDescription = propertiesList.Find(p => p.Contains(IntervalString));
                if (intervalDescription == null)
                {
                    dailyRecurrence.Days = "1";
                    return dailyRecurrence;
                }

                // Everything after INTERVAL= is kept as unparsed text:
                // "FREQ=DAILY;INTERVAL=3;COUNT=5" splits into three parts and yields Days "3".
                var days = intervalDescription.Substring(intervalDescription.IndexOf(IntervalString) + IntervalString.Length);
                dailyRecurrence.Days = days;
            }
            
            return dailyRecurrence;
        }
    }
}
