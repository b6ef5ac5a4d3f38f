using System.Linq;

using PrireNor.PM.UI.Controls.Common.MVP;


namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel
{
    /// <summary>
    /// Implements the calendars presentation model(internal clas that have no access from other project).
    /// </summary>
    internal class CalendarsPresentationModelInternal : IPresentationModelInternal<CalendarsPresentationModel>
    {
        /// <summary>
        /// Gets or sets the public model.
        /// </summary>
        /// <value>The public model.</value>
        public CalendarsPresentationModel PublicModel
        {
            // Holds the public model this internal model backs, so the view and presenter can
            // reach the public side from the internal one.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the calendars model.
        /// </summary>
        /// <value>The calendars model.</value>
        public CalendarsModel CalendarsModel
        {
            // The calendars being edited, kept on the internal model and not exposed to other
            // assemblies.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the template texts.
        /// </summary>
        /// <value>The template texts.</value>
        public CalendarsTemplateTexts TemplateTexts
        {
            // Texts used to fill the calendar templates in the view.
            get;
            set;
        }
    }
}
