using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.View;
using System;
using System.Drawing;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;

namespace PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.Presenter
{
    /// <summary>
    /// Presenter contract for the probability editor. SetModel supplies the element, the active
    /// scenario and the diagram context. UpdateModel takes no arguments, so it works from state
    /// held by the presenter.
    /// </summary>
    public interface IProbabilityEditorPresenter : IPresenter<ProbabilityEditorPresentationModel,
        IProbabilityEditorPresenter>
    {
        /// <summary>
        /// Uses the same ItemEventArgs&lt;Size&gt; argument as
        /// IProbabilityEditorEvents.ResizingWindow, so a requested size can be forwarded without
        /// conversion.
        /// </summary>
        event EventHandler<ItemEventArgs<Size>> ResizingView;

        /// <summary>
        /// Updates the model.
        /// </summary>
        void UpdateModel();

        /// <summary>
        /// Raises ResizingView with the size the editor page asks for.
        /// </summary>
        void OnResizingView(Size size);

        /// <summary>
        /// Sets the model.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="activeScenario">The active scenario.</param>
        /// <param name="context">The diagram context.</param>
        void SetModel(GraphicalElementBase element, Scenario activeScenario, DiagramContext context);
    }

    /// <summary>
    /// Factory for Probability editor's presenter
    /// </summary>
    [DefaultAssistedFactoryImplementation(typeof(ProbabilityEditorPresenter))]
    public interface IProbabilityEditorPresenterFactory : IAssistedInjectionFactory
    {
        /// <summary>
        /// Creates the presenter using the given view.
        /// </summary>
        /// <param name="view">The view.</param>
        ProbabilityEditorPresenter Create(IProbabilityViewInternal view);
    }
}
