using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.View;
using System;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;

namespace PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.Presenter
{
    /// <summary>
    /// Resources Editor presenter interface
    /// </summary>
    public interface IResourcesEditorPresenter : IPresenter<ResourcesEditorPresentationModel,
        IResourcesEditorPresenter>
    {
        /// <summary>
        /// A plain EventHandler with no payload, so handlers have to read the resources from the
        /// presenter.
        /// </summary>
        event EventHandler EditModelResources;
        /// <summary>
        /// Also carries no data.
        /// </summary>
        event EventHandler ShowCalendarsEditorEvent;
        /// <summary>
        /// Takes no arguments and returns nothing, so it works from the presenter's own state.
        /// </summary>
        void UpdateResourceParameters();
    }

    /// <summary>
    /// Factory for Resources editor view presenter.
    /// </summary>
    [DefaultAssistedFactoryImplementation(typeof(ResourcesEditorPresenter))]
    internal interface IResourcesEditorPresenterFactory : IAssistedInjectionFactory
    {
        /// <summary>
        /// Creates the presenter using the given view.
        /// </summary>
        /// <param name="view">The view.</param>
        ResourcesEditorPresenter Create(IResourcesEditorViewInternal view);
    }
}
