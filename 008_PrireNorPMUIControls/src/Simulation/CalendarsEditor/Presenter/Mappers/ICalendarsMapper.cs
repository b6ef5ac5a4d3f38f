using System.Collections.Generic;
using System.Globalization;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using Calendar = Prirenor.PM.BusinessEntities.Simulation.BPSim.Calendar;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.Mappers
{
    /// <summary>
    /// Defines calendars mapper
    /// </summary>
    internal interface ICalendarsMapper
    {
        /// <summary>
        /// Gets the calendars presentation model.
        /// </summary>
        /// <param name="calendars">The calendars.</param>
        /// <returns>New instance of CalendarsModel</returns>
        CalendarsModel GetCalendarsPresentationModel(List<Calendar> calendars);

        /// <summary>
        /// Converts to bussiness model.
        /// </summary>
        /// <param name="calendarsValues">The calendar's values.</param>
        /// <returns>Calendars Bussiness model (BPSim Calendars).</returns>
        List<Calendar> ToBusinessModel(CalendarsModel calendarsValues);

        /// <summary>
        /// Determines whether [is valid calendar duration] [the specified single calendar model].
        /// </summary>
        /// <param name="singleCalendarModel">The single calendar model.</param>
        /// <returns>
        /// 	<c>true</c> if [is valid calendar duration] [the specified single calendar model]; otherwise, <c>false</c>.
        /// </returns>
        bool IsValidCalendarDuration(SingleCalendarModel singleCalendarModel);
    }
}
