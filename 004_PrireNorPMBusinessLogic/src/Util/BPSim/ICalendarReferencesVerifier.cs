using System;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;

namespace PrireNor.PM.BusinessLogic.Util.BPSim
{
    /// <summary>
    /// Given an element parameter removes unnecessary references to calendars.
    /// For example, if an expression parameter removes references to non existing calendars.
    /// </summary>
    internal interface ICalendarReferencesVerifier
    {
        /// <summary>
        /// Removes references to calendars in element parameter or list teh ones to be removed.
        /// </summary>
        /// <param name="elementParameter">The element parameter.</param>
        /// <param name="calendarId">The calendar identifier.</param>
        /// <returns>a clear element parameter without references to removed calendars.</returns>
        Parameter RemoveCalendarReferences(String calendarId, Parameter elementParameter);
    }
}
