using System.Collections.Generic;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;

namespace PrireNor.PM.BusinessLogic.Util.BPSim
{
    /// <summary>
    /// Provides utilities to resolve references to calendars in simulation.
    /// </summary>
    internal interface ICalendarsUtil
    {
        /// <summary>
        /// Removes the calendars references.
        /// </summary>
        /// <param name="calendarIds">The deleted calendars identifier.</param>
        /// <param name="scenario">The active scenario.</param>
        void RemoveCalendarsReferences(List<string> calendarIds, Scenario scenario);

        /// <summary>
        /// Generates a new calendar id.
        /// </summary>
        /// <returns>A string with the calendar id.</returns>
        string GenerateCalendarId();
    }
}
