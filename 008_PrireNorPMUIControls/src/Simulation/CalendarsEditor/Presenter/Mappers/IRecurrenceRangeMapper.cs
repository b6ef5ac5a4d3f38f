using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.Mappers
{
    /// <summary>
    /// Defines the recurrence's range mapper.
    /// </summary>
    interface IRecurrenceRangeMapper
    {
        /// <summary>
        /// Converts to bussiness model.
        /// </summary>
        /// <param name="calendarRecurrenceRange">The calendar recurrence range.</param>
        /// <returns>A recurrence rule(SR1) defined on http://www.ietf.org/rfc/rfc5545.txt</returns>
        string ToBusinessModel(CalendarRecurrenceRange calendarRecurrenceRange);

        /// <summary>
        /// Converts to presentation model.
        /// </summary>
        /// <param name="ruleRangeString">The rule.</param>
        /// <returns>New instance of CalendarRecurrenceRange</returns>
        CalendarRecurrenceRange ToPresentationModel(string ruleRangeString);
    }
}
