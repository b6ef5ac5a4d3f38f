using System.Collections.Generic;
using PrireNor.PM.UI.Controls.Common.MVP;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.Commons.MVP;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel
{
    /// <summary>
    /// Holds the calendars still in the editor and, separately, those removed, so deletions can be
    /// applied apart from the remaining list.
    /// </summary>
    public class CalendarsPresentationModel : IPresentationModel
    {
        /// <summary>
        /// List of calendars
        /// </summary>
        public List<Calendar> Calendars { get; set; }

        /// <summary>
        /// List of deleted calendars
        /// </summary>
        public List<Calendar> DeletedCalendars { get; set; }
    }
}
