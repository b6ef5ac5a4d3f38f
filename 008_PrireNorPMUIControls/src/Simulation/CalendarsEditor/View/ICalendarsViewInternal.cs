/*
 * Fixes the calendars editor's internal view to its model pair, its public and concrete presenter,
 * and itself, so the shared IViewInternal members come back typed for calendars.
 */
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.View
{
    /// <summary>
    /// Define the internal calendar's view (mvp).
    /// </summary>
    interface ICalendarsViewInternal : IViewInternal <
                                            CalendarsPresentationModel,
                                            CalendarsPresentationModelInternal,
                                            ICalendarsPresenter,
                                            CalendarsPresenter,
                                            ICalendarsViewInternal>
    {
        /// <summary>
        /// Takes no arguments and returns nothing, so callers see its effect only through state the
        /// view or its model holds.
        /// </summary>
        void GetUpdatedModel();
    }
}
