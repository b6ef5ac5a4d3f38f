using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.Mappers
{
    /// <summary>
    /// Defines the calendars template's texts generator
    /// </summary>
    interface ICalendarsTemplateTextsGenerator
    {
        /// <summary>
        /// Gets the calendars template texts.
        /// </summary>
        /// <returns></returns>
        CalendarsTemplateTexts GetCalendarsTemplateTexts();
    }
}
