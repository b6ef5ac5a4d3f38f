using System;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.Mappers
{
    /// <summary>
    /// Defines the vCalendar's mapper
    /// </summary>
    interface IVCalendarMapper
    {
        /// <summary>
        /// Builds the v calendar content.
        /// </summary>
        /// <param name="singleCalendarModel">The single calendar model.</param>
        /// <returns>A string representing a vCalendar item (ver 2.0)</returns>
        /// <remarks>http://www.ietf.org/rfc/rfc5545.txt</remarks>
        string BuildVCalendarContent(SingleCalendarModel singleCalendarModel);

        /// <summary>
        /// Gets the v calendar.
        /// </summary>
        /// <param name="p">Content of the v calendar.</param>
        /// <returns>VCalendar's object</returns>
        VCalendarModel GetVCalendar(string p);

        /// <summary>
        /// Converts to DateTime.
        /// </summary>
        /// <param name="calendarDateTimeModel">The calendar date time model.</param>
        /// <returns></returns>
        DateTime ToDateTime(CalendarDateTimeModel calendarDateTimeModel);
    }
}
