using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel;
using Prirenor.Injection.MapFactory;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.Mappers
{
    /// <summary>
    /// Gives the recurrence mapper of a recurrence type, as RecurrenceMapperFactoryMapping binds them.
    /// </summary>
    interface ICalendarsRecurrenceMapperFactory : MapObjectProvider<RecurrenceType, IRecurrenceMapper>
    {
    }
}
