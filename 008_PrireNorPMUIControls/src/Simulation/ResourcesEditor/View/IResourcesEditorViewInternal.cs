using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.Presenter;
using PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel.Values;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;

namespace PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.View
{
    /// <summary>
    /// Resources Editor internal view interface.
    /// </summary>
    internal interface IResourcesEditorViewInternal : IViewInternal<ResourcesEditorPresentationModel,
        ResourcesEditorPresentationModelInternal,
        IResourcesEditorPresenter,
        ResourcesEditorPresenter,
        IResourcesEditorViewInternal>
    {
        /// <summary>
        /// Gets the current resource values.
        /// </summary>
        ResourcesSimulationParametersValue GetCurrentParameterValues();
    }

    /// <summary>
    /// Factory for resources editor view.
    /// </summary>
    [DefaultAssistedFactoryImplementation(typeof(IView<IResourcesEditorPresenter>), typeof(ResourcesEditorView))]
    public interface IResourcesEditorViewFactory : IAssistedInjectionFactory
    {
        /// <summary>
        /// creates the specified view.
        /// </summary>
        IView<IResourcesEditorPresenter> Create();
    }
}
