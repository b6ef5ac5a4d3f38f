using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.Mappers
{
    /// <summary>
    /// Defines the recurrence's mapper
    /// </summary>
    interface IRecurrenceMapper
    {
        /// <summary>
        /// Converts to bussiness model.
        /// </summary>
        /// <param name="calendarRecurrence">The calendar recurrence.</param>
        /// <returns>A recurrence rule(SR1) defined on http://www.ietf.org/rfc/rfc5545.txt</returns>
        string ToBusinessModel(CalendarRecurrence calendarRecurrence);

        /// <summary>
        /// Converts to presentation model.
        /// </summary>
        /// <param name="rule">The rule.</param>
        /// <returns>New instance of CalendarRecurrence</returns>
        CalendarRecurrence ToPresentationModel(string rule);
    }
}
