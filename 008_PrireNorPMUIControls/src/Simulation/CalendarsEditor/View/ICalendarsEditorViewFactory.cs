using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.View
{
    /// <summary>
    /// Calendar's editor view factory definition.
    /// </summary>
    [DefaultAssistedFactoryImplementation(typeof(IView<ICalendarsPresenter>), typeof(CalendarsEditorView))]
    public interface ICalendarsEditorViewFactory : IAssistedInjectionFactory
    {
        /// <summary>
        /// Creates the view with the specified presenter.
        /// </summary>        
        /// <returns>New instance of IView<ICalendarsPresenter></returns>
        IView<ICalendarsPresenter> Create();
    }
}
