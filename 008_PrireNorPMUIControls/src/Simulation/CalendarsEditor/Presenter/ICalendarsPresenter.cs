using System.Collections.Generic;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter
{
    /// <summary>
    /// Defines the calendar's editor presenter public interface.
    /// </summary>
    public interface ICalendarsPresenter : IPresenter<
                                CalendarsPresentationModel,
                                ICalendarsPresenter>
    {
        /// <summary>
        /// Updates the model.
        /// </summary>
        void UpdateModel();

        /// <summary>
        /// Removes the references to the specified calendars.
        /// </summary>
        /// <param name="calendarIds">The calendar ids.</param>
        /// <param name="scenario">The scenario.</param>
        void RemoveCalendarsReferences(List<string> calendarIds, Scenario scenario);

        /// <summary>
        /// Validates the calendars final date.
        /// </summary>
        /// <returns><c>true</c> if the final dates are valid; otherwise, <c>false</c>.</returns>
        bool ValidateCalendarsFinalDate();
    }
}
