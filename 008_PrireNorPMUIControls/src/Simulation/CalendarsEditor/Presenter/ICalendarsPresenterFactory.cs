using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.View;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByMethod;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter
{
    /// <summary>
    /// Defines the presenter's factory. 
    /// </summary>
    [DefaultAssistedFactoryImplementation(typeof(CalendarsPresenter))]
    interface ICalendarsPresenterFactory : IAssistedInjectionFactory
    {
        /// <summary>
        /// Creates the specified view.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <returns>New instance of CalendarsPresenter.</returns>
        CalendarsPresenter Create(ICalendarsViewInternal view);
    }
}
