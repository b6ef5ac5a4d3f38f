/*
 * Binds the probability editor's view to its presenter and both presentation models through
 * IViewInternal's five type arguments. The factory lets the injection container build the view:
 * its attribute maps the returned IView<IProbabilityEditorPresenter> to ProbabilityEditorView, so
 * Create needs no arguments.
 */
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.Presenter;
using PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.PresentationModel;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;

namespace PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.View
{
    /// <summary>
    /// Probability Editor internal view interface.
    /// </summary>
    public interface IProbabilityViewInternal : IViewInternal<ProbabilityEditorPresentationModel,
        ProbabilityEditorPresentationModelInternal,
        IProbabilityEditorPresenter,
        ProbabilityEditorPresenter,
        IProbabilityViewInternal>
    {
        /// <summary>
        /// Returns void, so nothing comes back to the caller through this call itself.
        /// </summary>
        void GetUpdatedModel();
    }

    /// <summary>
    /// Factory for probability editor's View
    /// </summary>
    [DefaultAssistedFactoryImplementation(typeof(IView<IProbabilityEditorPresenter>), typeof(ProbabilityEditorView))]
    public interface IProbabilityEditorViewFactory : IAssistedInjectionFactory
    {
        /// <summary>
        /// creates the specified view.
        /// </summary>
        IView<IProbabilityEditorPresenter> Create();
    }
}
