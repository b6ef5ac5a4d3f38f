using PrireNor.PM.BusinessEntities;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Simulation.RTD.PresentationModel;
using PrireNor.PM.UI.Simulation.RTD.Presenter.Mappers;
using PrireNor.PM.UI.Simulation.RTD.View;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using System.Drawing;
using PrireNor.PM.UI.Controls.Simulation.Common.PresentationModel;
namespace PrireNor.PM.UI.Simulation.RTD.Presenter
{
    /// <summary>
    /// Presenter of the live simulation view: scenario choice, run control and which statistics
    /// show on the diagram.
    /// </summary>
    public interface ISimulationPresenter : IPresenter<SimulationPresentationModel, ISimulationPresenter>
    {
        /// <summary>
        /// Changes the scenario.
        /// </summary>
        /// <param name="scenario">The scenario.</param>
        void ChangeScenario(Scenario scenario);

        /// <summary>
        /// Gets the results.
        /// </summary>
        /// <returns></returns>
        ResultsContainer GetResults();

        /// <summary>
        /// Sets the RTD analysis view.
        /// </summary>
        /// <param name="analysisView">the analysis view.</param>
        void SetAnalysisView(AnalysisViewType analysisView);

        /// <summary>
        /// Sets the model.
        /// </summary>
        /// <param name="diagramModel">The diagram model.</param>
        /// <param name="diagram">The diagram.</param>
        void SetModel(DiagramModel diagramModel, Collaboration diagram);

        /// <summary>
        /// Sets the statistics orientation.
        /// </summary>
        /// <param name="orientation">The orientation.</param>
        void SetStatisticsOrientation(ContentAlignment orientation);

        /// <summary>
        /// Starts the simulation.
        /// </summary>
        void StartSimulation();

        /// <summary>
        /// Stops the simulation.
        /// </summary>
        void StopSimulation();

        /// <summary>
        /// Toggles the state of the RTD renderer.
        /// </summary>
        /// <param name="rtdState">The new RTD state.</param>
        void ToogleRender(RTDState rtdState);

        /// <summary>
        /// Toggles the average time.
        /// </summary>
        /// <param name="selectAverageTime">if set to <c>true</c> [select average time].</param>
        void ToogleAverageTime(bool selectAverageTime);

        /// <summary>
        /// Toggles the total time.
        /// </summary>
        /// <param name="selectTotalTime">if set to <c>true</c> [select total time].</param>
        void ToogleTotalTime(bool selectTotalTime);

        /// <summary>
        /// Toggles the average time waiting for resource.
        /// </summary>
        /// <param name="selectAvTimeWaitingForResource">if set to <c>true</c> [select av time waiting for resource].</param>
        void ToogleAvTimeWaitingForResource(bool selectAvTimeWaitingForResource);

        /// <summary>
        /// Toggles the total time waiting for resource.
        /// </summary>
        /// <param name="selectTotalTimeWaitingForResource">if set to <c>true</c> [select total time waiting for resource].</param>
        void ToogleTotalTimeWaitingForResource(bool selectTotalTimeWaitingForResource);

        /// <summary>
        /// Toggles the tokens completed.
        /// </summary>
        /// <param name="selectTokens">if set to <c>true</c> [select tokens].</param>
        void ToogleTokensCompleted(bool selectTokens);

        /// <summary>
        /// Returns whether the given point, in flowchart coordinates, falls inside one of the
        /// statistics rectangles drawn on the diagram.
        /// </summary>
        bool FindMouseLocationContainingRectangle(PointF mouseLocationInFlowchart);
    }
}
