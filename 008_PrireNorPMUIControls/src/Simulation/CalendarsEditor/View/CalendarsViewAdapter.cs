using System.Windows.Forms;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.View
{
    /// <summary>
    /// Contains the adapter methods for <see cref="ICalendarsView"/>
    /// </summary>
    internal class CalendarsViewAdapter : AbstractUserControlView<CalendarsPresentationModel, CalendarsPresentationModelInternal, ICalendarsPresenter, CalendarsPresenter, ICalendarsViewInternal>
    {
    }
}
