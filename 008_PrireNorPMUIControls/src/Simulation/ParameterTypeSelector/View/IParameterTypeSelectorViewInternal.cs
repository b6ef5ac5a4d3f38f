/*
 * Binds the parameter type selector's view to its presenter and both presentation models through
 * IViewInternal's five type arguments. The factory lets the injection container build the view:
 * its attribute maps the returned IView<IParameterTypeSelectorPresenter> to
 * ParameterTypeSelectorView, so Create needs no arguments.
 */
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.Presenter;
using PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.PresentationModel;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;

namespace PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.View
{
    /// <summary>
    /// Parameter type selector internal view interface.
    /// </summary>
    public interface IParameterTypeSelectorViewInternal : IViewInternal<ParameterTypeSelectorPresentationModel,
        ParameterTypeSelectorPresentationModelInternal,
        IParameterTypeSelectorPresenter,
        ParameterTypeSelectorPresenter,
        IParameterTypeSelectorViewInternal>
    {
        /// <summary>
        /// Returns void, so nothing comes back to the caller through this call itself.
        /// </summary>
        void GetUpdatedModel();
    }

    /// <summary>
    /// Factory for parameter type selector's view
    /// </summary>
    [DefaultAssistedFactoryImplementation(typeof(IView<IParameterTypeSelectorPresenter>), typeof(ParameterTypeSelectorView))]
    public interface IParameterTypeSelectorViewFactory : IAssistedInjectionFactory
    {
        /// <summary>
        /// creates the specified view.
        /// </summary>
        IView<IParameterTypeSelectorPresenter> Create();
    }
}
