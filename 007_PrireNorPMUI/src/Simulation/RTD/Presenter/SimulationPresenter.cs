/*
 * Drives a live simulation display. The constructor subscribes to the simulation manager's events.
 * Each handler updates an internal presentation model that holds button states, per-element result
 * values and statistic rectangles keyed by element id. Refresh then rebuilds the rectangles and
 * hands that model to the view. Element statistics are merged into per-process results and laid
 * out as rectangles, and completion replaces the live values with the final results. The
 * rectangles dictionary is read for mouse hit-testing and rewritten by event handlers, so every
 * access to it is wrapped in lock(this). Initialize creates the model, SetModel assigns the
 * diagram and ChangeScenario selects a scenario before StartSimulation, because each later step
 * reads what the earlier one stored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using PrireNor.Commons;
using PrireNor.Commons.DependencyInjection;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.Interfaces.Simulation;
using PrireNor.PM.BusinessEntities.Simulation.Results;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.Mappers;
using PrireNor.PM.UI.Controls.Simulation.Common.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation.Common.UILogic;
using PrireNor.PM.UI.Logic;
using PrireNor.PM.UI.Simulation.RTD.Presenter.Mappers;
using PrireNor.PM.UI.Simulation.RTD.PresentationModel;
using PrireNor.PM.UI.Simulation.RTD.View;

using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using SimulationLevel = Prirenor.PM.BusinessEntities.Simulation.BPSim.SimulationLevel;

namespace PrireNor.PM.UI.Simulation.RTD.Presenter
{
    /// <summary>
    /// This class is the main presenter for the RTD.
    /// </summary>
    internal class SimulationPresenter :
        AbstractPresenter<ISimulationViewInternal, SimulationPresentationModel, SimulationPresentationModelInternal,
        ISimulationPresenter, SimulationPresenter>,
        ISimulationPresenter
    {
        #region Constants

        /// <summary>
        /// Gap used by the rectangles generator when sizing a container and spacing its item
        /// rectangles, and again when items are moved after an orientation change.
        /// </summary>
        private const float DistanceBetweenItemsValuesRectangles = 15f;

        /// <summary>
        /// Inner margin of a container. It is also the inset used to place the tooltip just inside
        /// the bottom-right corner of the hovered item rectangle.
        /// </summary>
        private const float ContainerRectangleMargin = 4f;

        /// <summary>
        /// Height of each statistic item rectangle. It is only passed to
        /// CreateStatisticsItemsRectangle; relocation keeps each item's existing height.
        /// </summary>
        private const float ItemValueRectangleHeight = 8f;

        #endregion Constants

        #region Fields

        /// <summary>
        /// Obtained once from the factory. Its events are the only source of live statistics, and
        /// DisposePresenter unsubscribes from this same instance.
        /// </summary>
        private ISimulationManager _simulationManager;

        /// <summary>
        /// Converts element statistics and final simulation results into the RTD result values, and
        /// updates resource values inside an existing results model.
        /// </summary>
        private IResultsMapper _resultsMapper;

        private ISimulationPreferences _simulationPreferences;

        /// <summary>
        /// Builds the common results container returned by GetResults from the accumulated
        /// SimulationResults.
        /// </summary>
        private PrireNor.PM.UI.Controls.Simulation.Common.UILogic.ISimulationResultsMapper _simulationResultsMapper;

        private IElapsedTimeService _elapsedTimeService;

        /// <summary>
        /// Updates the result values from process statistics or final results. It runs after each
        /// process event and after completion.
        /// </summary>
        private IPercentageConverter _percentageConverter;

        /// <summary>
        /// Computes container and item rectangles from an element's graphical properties, the
        /// button states and the current result values.
        /// </summary>
        private IStatisticsRectanglesGenerator _statisticsRectanglesGenerator;

        /// <summary>
        /// Supplies time unit abbreviations for statistic labels and full time unit texts for the
        /// scenario info.
        /// </summary>
        private PrireNor.PM.UI.Controls.Simulation.Common.UILogic.IResultPropertiesUtil _resultPropertiesUtil;

        /// <summary>
        /// Formats the scenario duration parameter for the results container.
        /// </summary>
        private PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.Mappers.IDurationMapper _durationMapper;

        /// <summary>
        /// Used here only to log the exception of a failed simulation.
        /// </summary>
        private PrireNor.PM.UI.Logic.IModelerRuntime _modelerRuntime;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The handlers subscribed here all dereference _presentationModel, which Initialize
        /// creates. The manager must therefore not raise events for this presenter before
        /// Initialize has run.
        /// </summary>
        public SimulationPresenter([Assisted] ISimulationViewInternal view,
            ObjectProvider<ISimulationManager> simulationManagerFactory,
            IResultsMapper resultsMapper, ISimulationPreferences simulationPreferences,
            PrireNor.PM.UI.Controls.Simulation.Common.UILogic.ISimulationResultsMapper simulationResultsMapper,
            IElapsedTimeService elapsedTimeService, IPercentageConverter percentageConverter,
            IStatisticsRectanglesGenerator statisticsRectanglesGenerator,
            PrireNor.PM.UI.Controls.Simulation.Common.UILogic.IResultPropertiesUtil resultPropertiesUtil,
            PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.Mappers.IDurationMapper durationMapper,
            PrireNor.PM.UI.Logic.IModelerRuntime modelerRuntime)
            : base(view)
        {
            // Subscribe to simulation manager events.
            _simulationManager = simulationManagerFactory.GetInstance();

            // Each handler is wrapped in a new delegate. Removal in DisposePresenter still works,
            // because delegates with the same target and method compare equal.
            _simulationManager.ElementStatisticsChanged +=
                new EventHandler<ItemEventArgs<ElementStatistics>>(SimulationManager_ElementStatisticsChanged);
            _simulationManager.SimulationCompleted +=
                new EventHandler<SimulationResultsEventArgs>(SimulationManager_SimulationCompleted);
            _simulationManager.SimulationFailed +=
                new EventHandler<ExceptionEventArgs>(SimulationManager_SimulationFailed);
            _simulationManager.SimulationStarted += new EventHandler(SimulationManager_SimulationStarted);
            _simulationManager.TokenMoved += new EventHandler<ItemEventArgs<TokenStatistics>>(SimulationManager_TokenMoved);
            _simulationManager.ElapsedTimeChanged += new EventHandler<ItemEventArgs<double>>(SimulationManagerElapsedTimeChanged);

            _resultsMapper = resultsMapper;
            _simulationPreferences = simulationPreferences;
            _simulationResultsMapper = simulationResultsMapper;
            _elapsedTimeService = elapsedTimeService;
            _percentageConverter = percentageConverter;
            _statisticsRectanglesGenerator = statisticsRectanglesGenerator;
            _resultPropertiesUtil = resultPropertiesUtil;
            _durationMapper = durationMapper;
            _modelerRuntime = modelerRuntime;
        }

        #endregion Constructors

        #region Overrides of AbstractPresenter

        /// <summary>
        /// This method is called base on the IDisposable interface
        /// </summary>
        protected override void DisposePresenter()
        {
            // Unsubscribing stops the manager from calling into this presenter after disposal and
            // drops the manager's references to it.
            base.DisposePresenter();

            // Every -= here must mirror a += in the constructor, so an event added there must also
            // be removed here.
            _simulationManager.ElementStatisticsChanged -=
                new EventHandler<ItemEventArgs<ElementStatistics>>(SimulationManager_ElementStatisticsChanged);
            _simulationManager.SimulationCompleted -=
                new EventHandler<SimulationResultsEventArgs>(SimulationManager_SimulationCompleted);
            _simulationManager.SimulationFailed -=
                new EventHandler<ExceptionEventArgs>(SimulationManager_SimulationFailed);
            _simulationManager.SimulationStarted -= new EventHandler(SimulationManager_SimulationStarted);
            _simulationManager.TokenMoved -= new EventHandler<ItemEventArgs<TokenStatistics>>(SimulationManager_TokenMoved);
            _simulationManager.ElapsedTimeChanged -= new EventHandler<ItemEventArgs<double>>(SimulationManagerElapsedTimeChanged);
        }

        /// <summary>
        /// Initializes the presenter.
        /// </summary>
        public override void Initialize()
        {
            // The preference level is read once. It decides which statistic buttons are visible
            // and which are selected by default.
            SimulationLevel simulationLevel = _simulationPreferences.SimulationLevel;

            // Initialize the presentation model
            _presentationModel = new SimulationPresentationModelInternal();
            _presentationModel.PublicModel = new SimulationPresentationModel();
            _presentationModel.SimulationState = SimulationState.NotStarted;

            // Only Start is usable before a run. Stop, the resources check and results viewing
            // wait for the simulation to start or end.
            _presentationModel.ButtonsState.IsStartSimulationButtonEnabled = true;
            _presentationModel.ButtonsState.IsStopSimulationButtonEnabled = false;
            _presentationModel.ButtonsState.IsViewResourcesCheckEnabled = false;
            _presentationModel.ButtonsState.IsViewResourcesCheckChecked = false;
            _presentationModel.ButtonsState.IsViewResultsSimulationButtonEnabled = false;
            _presentationModel.ButtonsState.RTDState = RTDState.Off;

            // The tokens-completed statistic is visible and selected at every level, but stays
            // disabled until a scenario is chosen or a run starts.
            _presentationModel.ButtonsState.ViewTokensCompleted = new ButtonState();
            _presentationModel.ButtonsState.ViewTokensCompleted.Selected = true;
            _presentationModel.ButtonsState.ViewTokensCompleted.Enabled = false;
            _presentationModel.ButtonsState.ViewTokensCompleted.Visible = true;
            _presentationModel.ButtonsState.ViewTokensCompleted.TextColor = Color.FromArgb(153, 0, 0);

            _presentationModel.ButtonsState.ViewAverageTime = new ButtonState();
            // The defaults keep at most three statistics selected, matching the cap in the Toogle
            // methods. At AverageTime, tokens, average time and average waiting are selected. At
            // TotalTime, tokens, average time and total time are selected. At All, tokens, average
            // time and average waiting are selected.
            _presentationModel.ButtonsState.ViewAverageTime.Selected = simulationLevel == SimulationLevel.AverageTime ||
                                                                       simulationLevel == SimulationLevel.TotalTime ||
                                                                       simulationLevel == SimulationLevel.All;
            _presentationModel.ButtonsState.ViewAverageTime.Enabled = false;
            _presentationModel.ButtonsState.ViewAverageTime.Visible = simulationLevel == SimulationLevel.AverageTime ||
                                                                      simulationLevel == SimulationLevel.TotalTime ||
                                                                      simulationLevel == SimulationLevel.All;
            _presentationModel.ButtonsState.ViewAverageTime.TextColor = Color.FromArgb(166, 166, 29);

            _presentationModel.ButtonsState.ViewTotalTime = new ButtonState();
            // Total time is visible at the same levels as average time, but selected by default
            // only at the TotalTime level.
            _presentationModel.ButtonsState.ViewTotalTime.Selected = simulationLevel == SimulationLevel.TotalTime;
            _presentationModel.ButtonsState.ViewTotalTime.Enabled = false;
            _presentationModel.ButtonsState.ViewTotalTime.Visible = simulationLevel == SimulationLevel.AverageTime ||
                                                                    simulationLevel == SimulationLevel.TotalTime ||
                                                                    simulationLevel == SimulationLevel.All;
            _presentationModel.ButtonsState.ViewTotalTime.TextColor = Color.FromArgb(3, 104, 154);

            _presentationModel.ButtonsState.ViewAvgTimeWaiting = new ButtonState();
            // The waiting statistics are shown only at AverageTime and All, because those are also
            // the levels at which resource values are collected.
            _presentationModel.ButtonsState.ViewAvgTimeWaiting.Selected = simulationLevel == SimulationLevel.AverageTime ||
                                                                          simulationLevel == SimulationLevel.All;
            _presentationModel.ButtonsState.ViewAvgTimeWaiting.Enabled = false;
            _presentationModel.ButtonsState.ViewAvgTimeWaiting.Visible = simulationLevel == SimulationLevel.AverageTime ||
                                                                         simulationLevel == SimulationLevel.All;
            _presentationModel.ButtonsState.ViewAvgTimeWaiting.TextColor = Color.FromArgb(217, 163, 0);

            _presentationModel.ButtonsState.ViewTotalTimeWaiting = new ButtonState();
            // Total waiting time starts unselected at every level, so the default selection never
            // exceeds three items.
            _presentationModel.ButtonsState.ViewTotalTimeWaiting.Selected = false;
            _presentationModel.ButtonsState.ViewTotalTimeWaiting.Enabled = false;
            _presentationModel.ButtonsState.ViewTotalTimeWaiting.Visible = simulationLevel == SimulationLevel.AverageTime ||
                                                                           simulationLevel == SimulationLevel.All;
            _presentationModel.ButtonsState.ViewTotalTimeWaiting.TextColor = Color.FromArgb(140, 0, 140);

            // The statistics orientation starts at TopRight and can only be changed once a run
            // starts or ends.
            _presentationModel.ButtonsState.StatisticsOrientation = new ButtonState();
            _presentationModel.ButtonsState.StatisticsOrientation.Enabled = false;
            _presentationModel.ButtonsState.StatisticsOrientation.Orientation = ContentAlignment.TopRight;

            _presentationModel.ButtonsState.CanSelectScenario = true;

            // An empty results model and an empty rectangle dictionary mean that hit-testing and
            // rectangle refresh find nothing before a run.
            _presentationModel.Results = new RTDResultsModel();
            _presentationModel.StaticsticsContainersRectangles = new Dictionary<Guid, StatisticRectangle>();
        }

        /// <summary>
        /// Refreshes the View's state.
        /// </summary>
        public override void Refresh()
        {
            // Rectangles are rebuilt before the model is handed over, so the view draws the layout
            // for the current values and buttons. This reads the diagram's participants, which
            // SetModel assigns before its own Refresh.
            RefreshStatisticsRectangles();

            // The view receives the presenter's own model object, so later changes to it are seen
            // on the next RefreshView.
            _view.PresentationModelInternal = _presentationModel;
            _view.RefreshView();
        }

        #endregion

        #region ISimulationPresenter Members

        /// <summary>
        /// The scenario's id must match one in the diagram's BPSim data. The stored
        /// SelectedScenario is the diagram's instance found by that id, not the argument passed in.
        /// </summary>
        public void ChangeScenario(Scenario scenario)
        {
            _presentationModel.SelectedScenario =
               _presentationModel.PublicModel.Diagram.BPSimData.Scenarios.Find(diagramScenario => diagramScenario.Id.CompareTo(scenario.Id) == 0);

            // When the scenario has no parameters, the unit text from the previous scenario stays
            // in place.
            if (_presentationModel.SelectedScenario.ScenarioParameters != null)
            {
                // The abbreviation is passed to the rectangles generator as the unit label of the
                // time statistics.
                _presentationModel.ScenarioTimeUnitText = _resultPropertiesUtil.GetTimeUnitAbbreviations(_presentationModel.SelectedScenario.ScenarioParameters.BaseTimeUnit);
            }

            // Each statistic button is enabled exactly when it is hidden. At TotalTime, for
            // example, the two waiting buttons are hidden and so enabled, while tokens, average
            // time and total time are disabled. GetNumberOfItemsChecked counts only enabled
            // non-token items, so these states feed the three-item cap.
            _presentationModel.ButtonsState.ViewTokensCompleted.Enabled = !_presentationModel.ButtonsState.ViewTokensCompleted.Visible;
            _presentationModel.ButtonsState.ViewAverageTime.Enabled = !_presentationModel.ButtonsState.ViewAverageTime.Visible;
            _presentationModel.ButtonsState.ViewTotalTime.Enabled = !_presentationModel.ButtonsState.ViewTotalTime.Visible;
            _presentationModel.ButtonsState.ViewAvgTimeWaiting.Enabled = !_presentationModel.ButtonsState.ViewAvgTimeWaiting.Visible;
            _presentationModel.ButtonsState.ViewTotalTimeWaiting.Enabled = !_presentationModel.ButtonsState.ViewTotalTimeWaiting.Visible;

            // Results of a newly chosen scenario cannot be viewed until a run is stopped or
            // completes.
            _presentationModel.ButtonsState.IsViewResultsSimulationButtonEnabled = false;

            // InitializeResults empties ResultValues, so the following Refresh builds no
            // rectangles from the previous scenario's values.
            this.InitializeResults();
            this.Refresh();
        }


        /// <summary>
        /// Gets the simulation results.
        /// </summary>
        /// <returns>Simulation UI common presetation model</returns>
        public ResultsContainer GetResults()
        {
            // Maps whatever SimulationResults currently holds. During a run that is the live data
            // gathered by the element and resource handlers; after completion it is the final
            // result set.
            var results = _simulationResultsMapper.GetViewModel(_presentationModel.PublicModel.SimulationResults, _simulationPreferences.SimulationLevel);
            // Adds the selected scenario's name, description, unit and duration. This needs a
            // scenario already chosen through ChangeScenario.
            SetScenarioInfo(results);

            return results;
        }

        public void SetAnalysisView(AnalysisViewType analysisView)
        {
            // The chosen analysis view is stored in the button states, and Refresh passes it to
            // the view together with the rest of the model.
            _presentationModel.ButtonsState.AnalysisView = analysisView;

            this.Refresh();
        }

        /// <summary>
        /// Assigns the values for the simulation model to be simulated.
        /// </summary>
        /// <param name="diagramModel">Diagram model</param>
        /// <param name="diagram">BPMN 2.0 XML fragment</param>
        public void SetModel(DiagramModel diagramModel, Collaboration diagram)
        {
            // Both the model and the diagram are needed later: StartSimulation passes both to the
            // manager, and rectangle layout walks the diagram's participants.
            _presentationModel.PublicModel.DiagramModel = diagramModel;
            _presentationModel.PublicModel.Diagram = diagram;

            _presentationModel.ElapsedTimeCaptionText = Resources.Simulation.CaptionStrings.ElapsedTime;

            // Refresh runs before the combo is filled so that the view already holds the
            // presentation model containing the new diagram.
            Refresh();

            _view.FillScenariosCombo();
        }

        /// <summary>
        /// Sets the orientation used to draw the statistics rectangles.
        /// </summary>
        /// <param name="orientation">Orientation</param>
        public void SetStatisticsOrientation(ContentAlignment orientation)
        {
            // Existing rectangles are first moved to the new corner keeping their sizes, including
            // entries whose element no longer has values. Refresh then recreates the rectangles of
            // elements that still have values, using the new orientation.
            _presentationModel.ButtonsState.StatisticsOrientation.Orientation = orientation;
            SetStatisticsRectanglesOrientation();
            Refresh();
        }

        /// <summary>
        /// Starts the simulation.
        /// </summary>
        public void StartSimulation()
        {
            // All UI state is set and the results are reset before the manager is started. Any
            // statistics event that arrives afterwards then writes into a clean results model.
            _presentationModel.SimulationState = SimulationState.Running;

            _presentationModel.ButtonsState.IsStartSimulationButtonEnabled = false;
            _presentationModel.ButtonsState.IsStopSimulationButtonEnabled = true;
            _presentationModel.ButtonsState.IsViewResultsSimulationButtonEnabled = false;
            _presentationModel.ButtonsState.RTDState = RTDState.On;

            // The tokens statistic is always enabled during a run. The others are enabled only if
            // the simulation level shows them, so hidden items never count toward the three-item
            // cap.
            _presentationModel.ButtonsState.ViewTokensCompleted.Enabled = true;
            _presentationModel.ButtonsState.ViewAverageTime.Enabled = _presentationModel.ButtonsState.ViewAverageTime.Visible;
            _presentationModel.ButtonsState.ViewTotalTime.Enabled = _presentationModel.ButtonsState.ViewTotalTime.Visible;
            _presentationModel.ButtonsState.ViewAvgTimeWaiting.Enabled = _presentationModel.ButtonsState.ViewAvgTimeWaiting.Visible;
            _presentationModel.ButtonsState.ViewTotalTimeWaiting.Enabled = _presentationModel.ButtonsState.ViewTotalTimeWaiting.Visible;
            _presentationModel.ButtonsState.StatisticsOrientation.Enabled = true;

            // The scenario stays locked while the run is in progress; stop, completion and failure
            // unlock it.
            _presentationModel.ButtonsState.CanSelectScenario = false;

            this.InitializeResults();
            this.Refresh();

            // The preference level is cast to the manager's level enum by numeric value, so both
            // enums must give the same values to the same levels.
            _simulationManager.StartSimulation(_presentationModel.PublicModel.DiagramModel, _presentationModel.PublicModel.Diagram, (PrireNor.PM.BusinessEntities.Interfaces.SimulationLevel)_simulationPreferences.SimulationLevel, _presentationModel.SelectedScenario);
        }

        /// <summary>
        /// Stops the simulation.
        /// </summary>
        public void StopSimulation()
        {
            // A stopped run is marked Paused rather than Completed. The model and view are updated
            // before the manager is told to stop.
            _presentationModel.SimulationState = SimulationState.Paused;

            _presentationModel.ButtonsState.IsStartSimulationButtonEnabled = true;
            _presentationModel.ButtonsState.IsStopSimulationButtonEnabled = false;
            // Results can be viewed after a stop. Every statistic button is enabled regardless of
            // its visibility, and the resources check is disabled.
            _presentationModel.ButtonsState.IsViewResultsSimulationButtonEnabled = true;
            _presentationModel.ButtonsState.RTDState = RTDState.Off;
            _presentationModel.ButtonsState.IsViewResourcesCheckEnabled = false;

            _presentationModel.ButtonsState.ViewTokensCompleted.Enabled = true;
            _presentationModel.ButtonsState.ViewAverageTime.Enabled = true;
            _presentationModel.ButtonsState.ViewTotalTime.Enabled = true;
            _presentationModel.ButtonsState.ViewAvgTimeWaiting.Enabled = true;
            _presentationModel.ButtonsState.ViewTotalTimeWaiting.Enabled = true;
            _presentationModel.ButtonsState.StatisticsOrientation.Enabled = true;

            _presentationModel.ButtonsState.CanSelectScenario = true;

            this.Refresh();

            _simulationManager.StopSimulation();
        }

        /// <summary>
        /// Toogles the visualization of the statistics.
        /// </summary>
        /// <param name="rtdState">RTD state (check or not)</param>
        public void ToogleRender(RTDState rtdState)
        {
            // Re-applying the current state does nothing and skips the refresh.
            if (_presentationModel.ButtonsState.RTDState == rtdState) return;

            _presentationModel.ButtonsState.RTDState = rtdState;
            if (rtdState != RTDState.Off)
            {
                SimulationLevel simulationLevel = _simulationPreferences.SimulationLevel;
                // The resources check can only be used when rendering is on and the level collects
                // resource values, that is at All or AverageTime.
                _presentationModel.ButtonsState.IsViewResourcesCheckEnabled = simulationLevel == SimulationLevel.All || simulationLevel == SimulationLevel.AverageTime;
            }
            else
            {
                _presentationModel.ButtonsState.IsViewResourcesCheckEnabled = false;
            }

            // The manager's SupressStatisticsEvents flag is true exactly when rendering is Off,
            // and false again as soon as rendering is turned back on.
            _simulationManager.SupressStatisticsEvents = rtdState == RTDState.Off;

            this.Refresh();
        }

        /// <summary>
        /// Toogles the visualization of the resources statistics.
        /// </summary>
        /// <param name="mustShowResources">A value indicating whether the resources statistics are visible.</param>
        public void ToogleResources(bool mustShowResources)
        {
            // This only stores the check state; the view reads it on the refresh that follows.
            _presentationModel.ButtonsState.IsViewResourcesCheckChecked = mustShowResources;
            this.Refresh();
        }

        /// <summary>
        /// Toogles the visualization of the statistics based on the average time.
        /// </summary>
        /// <param name="selectAverageTime">A value indicating whether to select the average time statistic.</param>
        public void ToogleAverageTime(bool selectAverageTime)
        {
            // At most three statistics can be selected. With three counted, selecting another
            // shows the limit message and leaves the model unchanged, even when this item is
            // already among the three. Deselecting is always allowed. For example, with tokens,
            // average time and total time enabled and selected, selecting average time is refused.
            if (selectAverageTime && GetNumberOfItemsChecked() == 3)
            {
                _view.ShowMaximumStatisticsMessage();
                return;
            }

            _presentationModel.ButtonsState.ViewAverageTime.Selected = selectAverageTime;
            this.Refresh();
        }

        /// <summary>
        /// Toogles the visualization of the statistics based on the total time.
        /// </summary>
        /// <param name="selectTotalTime">A value indicating whether to select the total time statistic.</param>
        public void ToogleTotalTime(bool selectTotalTime)
        {
            // Same three-item cap. Total time counts toward it only while its button is enabled.
            if (selectTotalTime && GetNumberOfItemsChecked() == 3)
            {
                _view.ShowMaximumStatisticsMessage();
                return;
            }

            _presentationModel.ButtonsState.ViewTotalTime.Selected = selectTotalTime;
            this.Refresh();
        }

        /// <summary>
        /// Toogles the visualization of the statistics based on the average time waiting for a resource.
        /// </summary>
        /// <param name="selectAvTimeWaitingForResource">A value indicating whether to select average time waiting for a resource statistic.</param>
        public void ToogleAvTimeWaitingForResource(bool selectAvTimeWaitingForResource)
        {
            // Same three-item cap. The average waiting statistic counts toward it only while its
            // button is enabled.
            if (selectAvTimeWaitingForResource && GetNumberOfItemsChecked() == 3)
            {
                _view.ShowMaximumStatisticsMessage();
                return;
            }

            _presentationModel.ButtonsState.ViewAvgTimeWaiting.Selected = selectAvTimeWaitingForResource;
            this.Refresh();
        }

        /// <summary>
        /// Toogles the visualization of the statistics based in the time waitin for a resource.
        /// </summary>
        /// <param name="selectTotalTimeWaitingForResource">A value indicating whether to select time waiting for resource statistic.</param>
        public void ToogleTotalTimeWaitingForResource(bool selectTotalTimeWaitingForResource)
        {
            // Same three-item cap. The total waiting statistic counts toward it only while its
            // button is enabled.
            if (selectTotalTimeWaitingForResource && GetNumberOfItemsChecked() == 3)
            {
                _view.ShowMaximumStatisticsMessage();
                return;
            }

            _presentationModel.ButtonsState.ViewTotalTimeWaiting.Selected = selectTotalTimeWaitingForResource;
            this.Refresh();
        }

        /// <summary>
        /// Toogles the visualization of the statistics based on the tokens completed (terminated).
        /// </summary>
        /// <param name="selectTokens">A value indicating whether to select token completed statistic.</param>
        public void ToogleTokensCompleted(bool selectTokens)
        {
            // Same three-item cap. The tokens statistic counts toward it whether enabled or not.
            if (selectTokens && GetNumberOfItemsChecked() == 3)
            {
                _view.ShowMaximumStatisticsMessage();
                return;
            }

            _presentationModel.ButtonsState.ViewTokensCompleted.Selected = selectTokens;
            this.Refresh();
        }

        /// <summary>
        /// Checks if the mouse is contained within any of the statistics rectangles. If it is, the tooltip is shown.
        /// </summary>
        /// <param name="mouseLocationInFlowchart">Mouse location considering the diagram object.</param>
        /// <returns>A value indicating whether the mouse is contained within any of the statistics rectangles.</returns>
        public Boolean FindMouseLocationContainingRectangle(PointF mouseLocationInFlowchart)
        {
            // The lock is the same one the event handlers take while rebuilding or moving
            // rectangles. Without it the dictionary could change during the foreach, which throws.
            var _isMouseLocationContained = false;

            lock (this)
            if (_presentationModel.StaticsticsContainersRectangles != null)
            {
                foreach (KeyValuePair<Guid, StatisticRectangle> container in _presentationModel.StaticsticsContainersRectangles)
                {
                    // The first item rectangle containing the point wins, in the dictionaries'
                    // enumeration order.
                    foreach (KeyValuePair<String, StatisticValueRectangle> value in container.Value.StatisticsRectangles)
                    {
                        RectangleF statisticValueRectangle = value.Value.Rectangle;
                        if (statisticValueRectangle.Contains(mouseLocationInFlowchart))
                        {
                            // The tooltip is anchored ContainerRectangleMargin inside the item's
                            // bottom-right corner. For an item at (100, 50) sized 60 by 8, the
                            // tooltip goes to (156, 54).
                            _presentationModel.StatisticsToolTipLocation =
                                new PointF(value.Value.Rectangle.Location.X + value.Value.Rectangle.Width - ContainerRectangleMargin,
                                    value.Value.Rectangle.Location.Y + value.Value.Rectangle.Height - ContainerRectangleMargin);

                            // The tooltip shows the statistic's display name, not its value.
                            _presentationModel.StatisticsToolTipText = value.Value.StatisticDisplayName;

                            _isMouseLocationContained = true;
                            break;
                        }
                    }

                    // Stops the outer loop as well once a hit is found.
                    if (_isMouseLocationContained) break;
                }
            }

            // When nothing is hit, the tooltip location and text from the last hit stay in the
            // model.
            return _isMouseLocationContained;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the number of items that are checked.
        /// </summary>
        /// <returns>The number of items that are checked.</returns>
        private int GetNumberOfItemsChecked()
        {
            // The tokens statistic is counted whenever it is selected. The other four count only
            // when both enabled and selected. Right after Initialize at AverageTime, three items
            // are selected but all four are disabled, so the count is 1.
            int _numberOfItemsChecked = 0;
            if (_presentationModel.ButtonsState.ViewTokensCompleted.Selected)
            {
                _numberOfItemsChecked++;
            }

            if (_presentationModel.ButtonsState.ViewAverageTime.Enabled)
            {
                if (_presentationModel.ButtonsState.ViewAverageTime.Selected)
                {
                    _numberOfItemsChecked++;
                }
            }

            if (_presentationModel.ButtonsState.ViewTotalTime.Enabled)
            {
                if (_presentationModel.ButtonsState.ViewTotalTime.Selected)
                {
                    _numberOfItemsChecked++;
                }
            }

            if (_presentationModel.ButtonsState.ViewAvgTimeWaiting.Enabled)
            {
                if (_presentationModel.ButtonsState.ViewAvgTimeWaiting.Selected)
                {
                    _numberOfItemsChecked++;
                }
            }

            if (_presentationModel.ButtonsState.ViewTotalTimeWaiting.Enabled)
            {
                if (_presentationModel.ButtonsState.ViewTotalTimeWaiting.Selected)
                {
                    _numberOfItemsChecked++;
                }
            }

            return _numberOfItemsChecked;
        }

        /// <summary>
        /// Initializes the Results.
        /// </summary>
        private void InitializeResults()
        {
            // A new results model drops previous values, token positions and any stored exception.
            _presentationModel.Results = new RTDResultsModel();

            SimulationLevel simulationLevel = _simulationPreferences.SimulationLevel;
            
            // Resource rows exist only at the levels that collect resource statistics. This reads
            // DiagramModel.Resources, so SetModel must have assigned the diagram model first.
            if (simulationLevel == SimulationLevel.All || simulationLevel == SimulationLevel.AverageTime)
            {
                _presentationModel.PublicModel.DiagramModel.Resources.ForEach(r =>
                {
                    // Each resource starts with only its name. Values are filled later by the
                    // results mapper as resource events arrive.
                    _presentationModel.Results.ResourceValues.Add(new ResourceValue { ResourceName = r.DisplayName });
                });

                // Rows are sorted by name with the culture-sensitive String.Compare; duplicate
                // names are kept.
                _presentationModel.Results.ResourceValues.Sort((o1, o2) => String.Compare(o1.ResourceName, o2.ResourceName));
            }
        }

        /// <summary>
        /// Sets the scenario informaion to the results container model.
        /// </summary>
        /// <param name="results">Results container</param>
        private void SetScenarioInfo(ResultsContainer results)
        {
            // Fixed captions come from the resource strings, and the values come from the selected
            // scenario.
            results.ScenarioInfo.TitleText = Resources.Simulation.CaptionStrings.ScenarioTitleInfo;
            results.ScenarioInfo.NameText = Resources.General.PropertiesStrings.Name;
            results.ScenarioInfo.Name = _presentationModel.SelectedScenario.Name;
            results.ScenarioInfo.DescriptionText = Resources.Documentation.Generation.Messages.DescriptionText;
            results.ScenarioInfo.Description = _presentationModel.SelectedScenario.Description;

            // Time unit and duration are filled only when the scenario has parameters.
            if (_presentationModel.SelectedScenario.ScenarioParameters != null)
            {
                results.ScenarioInfo.TimeUnitText = Resources.Simulation.CaptionStrings.ScenarioTimeUnit;
                results.ScenarioInfo.TimeUnit = _resultPropertiesUtil.GetTimeUnitTexts(_presentationModel.SelectedScenario.ScenarioParameters.BaseTimeUnit);

                // Only the first duration item is used, and only when it is a DurationParameter;
                // the `as` cast yields null for any other type, which leaves the duration empty.
                if (_presentationModel.SelectedScenario.ScenarioParameters.Duration != null &&
                    _presentationModel.SelectedScenario.ScenarioParameters.Duration.Items != null &&
                    _presentationModel.SelectedScenario.ScenarioParameters.Duration.Items.Count > 0)
                {
                    var durationParameter = (_presentationModel.SelectedScenario.ScenarioParameters.Duration.Items[0]
                        as DurationParameter);
                    if (durationParameter != null)
                    {
                        results.ScenarioInfo.DurationText = Resources.General.PropertiesStrings.Duration;
                        results.ScenarioInfo.Duration = _durationMapper.GetDuration(durationParameter.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the results of a BPMN20 element.
        /// </summary>
        /// <param name="elementStatistics">The element statistics.</param>
        private void UpdateProcessResults(ElementStatistics elementStatistics)
        {
            // Two passes follow. A process statistic first updates its own process entry. Then
            // every statistic is attached to the entry of its parent process or sub-process.
            if (elementStatistics == null || elementStatistics.Element == null) return;

            if (elementStatistics.StatisticsType == ElementStatisticsType.Process)
            {
                // A participant is stored under its process id, so statistics for a participant
                // and for its process share one entry.
                var processElementId = Guid.Empty;
                if (elementStatistics.Element.ElementType == ElementType.Participant)
                {
                    processElementId =
                        ((Participant)elementStatistics.Element).Process.Id;
                }
                else
                {
                    processElementId = elementStatistics.Element.Id;
                }

                ProcessResult processResult = null;
                // Creates the entry on first sight and reuses it afterwards, so each process id
                // has exactly one ProcessResult.
                if (!_presentationModel.PublicModel.SimulationResults.ProcessResults.TryGetValue(processElementId,
                    out processResult))
                {
                    processResult = new ProcessResult();
                    _presentationModel.PublicModel.SimulationResults.ProcessResults.Add(processElementId, processResult);
                }

                // The process statistics are replaced by the latest snapshot on every event.
                // Element and display name are taken from the element that raised the event.
                processResult.Process = elementStatistics.Element;
                processResult.Results = elementStatistics as ProcessStatistics;
                processResult.Results.Element = elementStatistics.Element;
                processResult.Results.ElementDisplayName = elementStatistics.Element.DisplayName;
            }

            GraphicalElementBase processElement = null;
            // The parent is looked up first as a participant. If there is none, the enclosing
            // sub-process is used. An element with neither is not attached to any process.
            var participant = BPMN20ModelUtil.GetParentParticipant(
                _presentationModel.PublicModel.Diagram,
                elementStatistics.Element.Id);
            if (participant != null)
            {
                processElement = participant.Process;
            }
            else
            {
                var subProcess = BPMN20ModelUtil.GetParentSubProcess(
                    _presentationModel.PublicModel.Diagram,
                    elementStatistics.Element);
                if (subProcess != null)
                {
                    processElement = subProcess;
                }
            }

            if (processElement == null) return;

            // An existing entry keeps one statistic per element id: the latest replaces the
            // previous one, and new elements are appended.
            if (_presentationModel.PublicModel.SimulationResults.ProcessResults.ContainsKey(processElement.Id))
            {
                var processResult = _presentationModel.PublicModel.SimulationResults.ProcessResults[processElement.Id];
                var elementIndex =
                    processResult.ElementResults.FindIndex(er => er.Element.Id == elementStatistics.Element.Id);
                if (elementIndex == -1)
                {
                    processResult.ElementResults.Add(elementStatistics);
                }
                else
                {
                    processResult.ElementResults[elementIndex] = elementStatistics;
                }
            }
            else
            {
                // A parent seen for the first time gets an entry with empty process statistics
                // bound to it, which a later process event for the same id replaces.
                var processResult = new ProcessResult
                {
                    Process = processElement,
                    Results =
                        new ProcessStatistics { Element = processElement }
                };
                processResult.Results.Element = processElement;
                // A participant's name is preferred as the caption of its process entry, since
                // processes are shown through their participants.
                if (participant != null)
                {
                    processResult.Results.ElementDisplayName = participant.DisplayName;
                }
                else
                {
                    processResult.Results.ElementDisplayName = processElement.DisplayName;
                }
                processResult.ElementResults.Add(elementStatistics);

                _presentationModel.PublicModel.SimulationResults.ProcessResults.Add(processElement.Id,
                                                                                    processResult);
            }
        }

        /// <summary>
        /// Upserts by resource element id, replacing the zero-value entry seeded in
        /// SimulationManager_SimulationStarted instead of adding a second row.
        /// </summary>
        private void UpdateResourceResults(ResourceStatistics resourceStatistics)
        {
            if (resourceStatistics == null) return;

            var resourceIndex =
                _presentationModel.PublicModel.SimulationResults.ResourceResults.FindIndex(rStatistics =>
                                                                                           rStatistics.Element.Id.CompareTo(resourceStatistics.Element.Id) == 0);
            if (resourceIndex == -1)
            {
                _presentationModel.PublicModel.SimulationResults.ResourceResults.Add(resourceStatistics);
            }
            else
            {
                _presentationModel.PublicModel.SimulationResults.ResourceResults[resourceIndex] = resourceStatistics;
            }
        }

        /// <summary>
        /// Creates the statistics containers rectangles.
        /// </summary>
        /// <param name="statisticsType">Element statistics type</param>
        /// <param name="elementId">BPMN 2.0 element id.</param>
        private void CreateStatisticsRectangles(ElementStatisticsType statisticsType, Guid elementId)
        {
            // Finds the shape geometry for the element. A process id matches a participant
            // directly, or a sub-process of type SubProcess inside a participant's process. Any
            // other statistic is searched among the top-level graphical elements of every
            // participant's process.
            GraphicalProperties graphicalProperties = null;
            if (statisticsType == ElementStatisticsType.Process)
            {
                foreach (Participant participant in _presentationModel.PublicModel.Diagram.Participants)
                {
                    Guid partipantId = participant.Id;

                    if (partipantId.ToString() == elementId.ToString())
                    {
                        graphicalProperties = participant.GraphicalProperties;
                        break;
                    }

                    GraphicalElementBase subProcess = participant.Process.GetGraphicalElement(elementId);
                    if (subProcess != null && subProcess.ElementType == ElementType.SubProcess && ((SubProcess)subProcess).SubProcessType == SubProcessType.SubProcess)
                    {
                        graphicalProperties = subProcess.GraphicalProperties;
                        break;
                    }
                }
            }
            else
            {
                foreach (Participant participant in _presentationModel.PublicModel.Diagram.Participants)
                {
                    foreach (GraphicalElementBase element in participant.Process.GraphicalElements)
                    {
                        if (element.Id.ToString() == elementId.ToString())
                        {
                            graphicalProperties = element.GraphicalProperties;
                            break;
                        }
                    }
                }
            }

            // Elements whose shape is not found in these searches get no rectangle from this
            // event.
            if (graphicalProperties != null)
            {
                CreateElementRectangle(elementId, graphicalProperties);
            }
        }

        /// <summary>
        /// Creates the statistics and containers rectangles.
        /// </summary>
        /// <param name="bpmnElementId">Element id of the BPMN 2.0 shape.</param>
        /// <param name="graphicalProperties">Coordinates and size of the bpmn element.</param>
        private void CreateElementRectangle(Guid bpmnElementId, GraphicalProperties graphicalProperties)
        {
            // Taken under the same lock as hit-testing; Monitor locks are reentrant, so callers
            // that already hold it do not block.
            lock (this)
            {
                // The container is created once per element. The graphical properties stored here
                // are what orientation changes use later to reposition it.
                if (!_presentationModel.StaticsticsContainersRectangles.ContainsKey(bpmnElementId))
                {
                    _presentationModel.StaticsticsContainersRectangles[bpmnElementId] = new StatisticRectangle(0, 0, 0, 0);
                    _presentationModel.StaticsticsContainersRectangles[bpmnElementId].ElementGraphicalProperties =
                        graphicalProperties;
                }

                // The container rectangle is computed first because the item rectangles are laid
                // out inside it. Both depend on the current selections and values, so they are
                // recomputed on every call.
                _presentationModel.StaticsticsContainersRectangles[bpmnElementId].Rectangle =
                    this._statisticsRectanglesGenerator.CreateContainerRectangle(bpmnElementId, graphicalProperties, _presentationModel.ButtonsState, DistanceBetweenItemsValuesRectangles,
                        _presentationModel.Results.ResultValues);
                _presentationModel.StaticsticsContainersRectangles[bpmnElementId].StatisticsRectangles =
                _statisticsRectanglesGenerator.CreateStatisticsItemsRectangle(bpmnElementId,
                    _presentationModel.StaticsticsContainersRectangles[bpmnElementId].Rectangle,
                    DistanceBetweenItemsValuesRectangles, ContainerRectangleMargin, ItemValueRectangleHeight,
                    _presentationModel.ButtonsState, _presentationModel.Results.ResultValues,
                    _presentationModel.ScenarioTimeUnitText);
            }
        }

        /// <summary>
        /// Sets the statistics conatiners rectangles orientation
        /// </summary>
        private void SetStatisticsRectanglesOrientation()
        {
            // Moves each container to the corner given by the button states while keeping its
            // size. Its items are then placed by their position within the container.
            lock (this)
            {
                foreach (var containerRectangle in _presentationModel.StaticsticsContainersRectangles.Values)
                {
                    containerRectangle.Rectangle =
                        this._statisticsRectanglesGenerator.UpdateContainerLocation(
                            containerRectangle.ElementGraphicalProperties, containerRectangle.Rectangle.Height,
                            containerRectangle.Rectangle.Width, _presentationModel.ButtonsState);

                    // Item positions start at 1, so the third item in a container is placed with
                    // count 3.
                    var count = 1;
                    foreach (StatisticValueRectangle statisticRectangle in containerRectangle.StatisticsRectangles.Values)
                    {
                        statisticRectangle.Rectangle =
                            this._statisticsRectanglesGenerator.UpdateStatisticRectangleLocation(
                                containerRectangle.Rectangle, count, statisticRectangle.Rectangle.Height,
                                statisticRectangle.Rectangle.Width, DistanceBetweenItemsValuesRectangles,
                                ContainerRectangleMargin);
                        count++;
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the statistics rectangles showing the values for each element.
        /// </summary>
        private void RefreshStatisticsRectangles()
        {
            // Only participants and the elements directly inside each participant's process are
            // visited. Elements nested deeper keep the rectangles built when their own statistics
            // event arrived.
            lock (this)
            foreach (Participant participant in _presentationModel.PublicModel.Diagram.Participants)
            {
                if (_presentationModel.Results.ResultValues.ContainsKey(participant.Id))
                {
                    CreateElementRectangle(participant.Id,
                        participant.GraphicalProperties);
                }

                foreach (GraphicalElementBase element in participant.Process.GraphicalElements)
                {
                    if (_presentationModel.Results.ResultValues.ContainsKey(element.Id))
                    {
                        CreateElementRectangle(element.Id, element.GraphicalProperties);
                    }
                }
            }
        }

        #endregion

        #region Simulation Manager events

        /// <summary>
        /// Handles the ElementStatisticsChanged event of the SimulationManager class.
        /// </summary>
        /// <param name="sender">Event sender object.</param>
        /// <param name="e">Item event arguments, containing the element statistics.</param>
        private void SimulationManager_ElementStatisticsChanged(object sender,
                                                                ItemEventArgs<ElementStatistics> e)
        {
            // Resource statistics update the resource rows and the resource results, and never
            // produce a rectangle on the diagram.
            if (e.Item.StatisticsType == ElementStatisticsType.Resource)
            {
                var resourceStatistics = (ResourceStatistics) e.Item;
                _resultsMapper.UpdateResourceStatistics(_presentationModel.Results, resourceStatistics);
                UpdateResourceResults(resourceStatistics);
            }
            else
            {
                // The element's new values are mapped for the current level. Any percentage values
                // stored on the element's previous entry are then carried over, so an update does
                // not drop percentages set earlier.
                var elementResultsValues = _resultsMapper.ToPresentationModel(e.Item,
                  _simulationPreferences.SimulationLevel);
                Dictionary<string, double> processPercentageValues = null;
                if (_presentationModel.Results.ResultValues.ContainsKey(elementResultsValues.ElementId))
                {
                    processPercentageValues = _presentationModel.Results.ResultValues[elementResultsValues.ElementId].PercentageValues;
                }
                if (processPercentageValues != null)
                {
                    elementResultsValues.PercentageValues = processPercentageValues;
                }

                // Replacing the value, merging into process results and updating percentages all
                // happen under the lock shared with rectangle enumeration.
                lock (this)
                {
                    _presentationModel.Results.ResultValues[elementResultsValues.ElementId] =
                        elementResultsValues;
                    UpdateProcessResults(e.Item);

                    if (e.Item.StatisticsType == ElementStatisticsType.Process)
                    {
                        // Percentages are recomputed only when a process statistic arrives.
                        _percentageConverter.UpdateElementResults(e.Item, _presentationModel.Results);
                    }
                }

                // Builds or refreshes this element's rectangles at once, without waiting for the
                // next Refresh.
                CreateStatisticsRectangles(e.Item.StatisticsType, elementResultsValues.ElementId);
            }
        }

        /// <summary>
        /// Handles the SimulationCompleted event of the SimulationManager class.
        /// </summary>
        /// <param name="sender">Event sender object.</param>
        /// <param name="e">Item event arguments, containing the simulation results.</param>
        private void SimulationManager_SimulationCompleted(object sender,
                                                           SimulationResultsEventArgs e)
        {
            // An empty result list leaves every state untouched, including the Running state.
            // Otherwise only the first result set is used.
            if (e.Results.Count == 0) return;

            // Paired with the StartTime stamped when the run started.
            _presentationModel.Time.EndTime = DateTime.Now;

            _presentationModel.SimulationState = SimulationState.Completed;

            // The final results replace everything gathered live, and percentages are recomputed
            // from them.
            _presentationModel.PublicModel.SimulationResults = e.Results[0];
            _presentationModel.Results = _resultsMapper.ToPresentationModel(e.Results[0], _simulationPreferences.SimulationLevel);
            _percentageConverter.UpdateElementResults(e.Results[0], _presentationModel.Results);

            _presentationModel.ButtonsState.IsStartSimulationButtonEnabled = true;
            _presentationModel.ButtonsState.IsStopSimulationButtonEnabled = false;
            _presentationModel.ButtonsState.IsViewResultsSimulationButtonEnabled = true;
            // Rendering is marked Off and the resources check disabled. All statistic buttons are
            // enabled, as after a manual stop.
            _presentationModel.ButtonsState.RTDState = RTDState.Off;
            _presentationModel.ButtonsState.IsViewResourcesCheckEnabled = false;

            _presentationModel.ButtonsState.ViewTokensCompleted.Enabled = true;
            _presentationModel.ButtonsState.ViewAverageTime.Enabled = true;
            _presentationModel.ButtonsState.ViewTotalTime.Enabled = true;
            _presentationModel.ButtonsState.ViewAvgTimeWaiting.Enabled = true;
            _presentationModel.ButtonsState.ViewTotalTimeWaiting.Enabled = true;
            _presentationModel.ButtonsState.StatisticsOrientation.Enabled = true;

            _presentationModel.ButtonsState.CanSelectScenario = true;

            this.Refresh();
        }

        /// <summary>
        /// Handles the SimulationFailed event of the SimulationManager class.
        /// </summary>
        /// <param name="sender">Event sender object.</param>
        /// <param name="e">Item event arguments, containing the exception that occurred.</param>
        private void SimulationManager_SimulationFailed(object sender, ExceptionEventArgs e)
        {
            // The exception is logged before the state changes and is kept in the results model so
            // the view can show it.
            _modelerRuntime.Log.LogException(e.Exception);

            _presentationModel.SimulationState = SimulationState.Failed;
            _presentationModel.Results.Exception = e.Exception;

            _presentationModel.ButtonsState.IsStartSimulationButtonEnabled = true;
            _presentationModel.ButtonsState.IsStopSimulationButtonEnabled = false;
            // After a failure results cannot be viewed and every statistic button is disabled. The
            // orientation button keeps its state.
            _presentationModel.ButtonsState.IsViewResultsSimulationButtonEnabled = false;
            _presentationModel.ButtonsState.RTDState = RTDState.Off;

            _presentationModel.ButtonsState.ViewTokensCompleted.Enabled = false;
            _presentationModel.ButtonsState.ViewAverageTime.Enabled = false;
            _presentationModel.ButtonsState.ViewTotalTime.Enabled = false;
            _presentationModel.ButtonsState.ViewAvgTimeWaiting.Enabled = false;
            _presentationModel.ButtonsState.ViewTotalTimeWaiting.Enabled = false;

            _presentationModel.ButtonsState.CanSelectScenario = true;

            this.Refresh();
        }

        /// <summary>
        /// Handles the SimulationStarted event of the SimulationManager class.
        /// </summary>
        /// <param name="sender">Event sender object.</param>
        /// <param name="e">Empty event arguments.</param>
        private void SimulationManager_SimulationStarted(object sender, EventArgs e)
        {
            // Runs once the manager confirms the start. It resets SimulationResults, the
            // accumulator that element and resource events fill.
            SimulationLevel simulationLevel = _simulationPreferences.SimulationLevel;

            _presentationModel.SimulationState = SimulationState.Running;
            // The resources check is enabled and checked together, only at All or AverageTime.
            _presentationModel.ButtonsState.IsViewResourcesCheckEnabled =
                simulationLevel == SimulationLevel.All || simulationLevel == SimulationLevel.AverageTime;
            _presentationModel.ButtonsState.IsViewResourcesCheckChecked =
                _presentationModel.ButtonsState.IsViewResourcesCheckEnabled;
            _presentationModel.Time.StartTime = DateTime.Now;

            _presentationModel.PublicModel.SimulationResults = new SimulationResults();

            // Seeds one zero-value entry per resource so resources appear before their first
            // event. UpdateResourceResults later replaces each entry by id.
            if (simulationLevel == SimulationLevel.All || simulationLevel == SimulationLevel.AverageTime)
            {
                if (_presentationModel.PublicModel != null && _presentationModel.PublicModel.DiagramModel != null && _presentationModel.PublicModel.DiagramModel.Resources != null)
                {
                    foreach (Resource resource in _presentationModel.PublicModel.DiagramModel.Resources)
                    {
                        var resourceInitialValues = new ResourceStatistics
                        {
                            ElementDisplayName = resource.DisplayName,
                            Element = resource
                        };

                        // The time unit is set only when the selected scenario has parameters;
                        // this needs SelectedScenario to be set.
                        if (_presentationModel.SelectedScenario.ScenarioParameters != null)
                        {
                            resourceInitialValues.TimeUnit = _presentationModel.SelectedScenario.ScenarioParameters.BaseTimeUnit;
                        }

                        _presentationModel.PublicModel.SimulationResults.ResourceResults.Add(resourceInitialValues);
                    }
                }
            }

            this.Refresh();
        }

        /// <summary>
        /// Handles the TokenMoved event of the SimulationManager class.
        /// </summary>
        /// <param name="sender">Event sender object.</param>
        /// <param name="e">Item event arguments, containing the token statistics.</param>
        private void SimulationManager_TokenMoved(object sender, ItemEventArgs<TokenStatistics> e)
        {
            // A token is registered on first sight and then only its current element is updated.
            if (!_presentationModel.Results.TokensInfo.ContainsKey(e.Item.TokenId))
            {
                _presentationModel.Results.TokensInfo.Add(e.Item.TokenId, new TokenInfo { Id = e.Item.TokenId });
            }

            TokenInfo token = _presentationModel.Results.TokensInfo[e.Item.TokenId];

            // A token without a current element gets a null element id. No refresh is triggered
            // here.
            token.CurrentElementId = e.Item.CurrentElement == null ? (Guid?) null : e.Item.CurrentElement.Id;
        }

        /// <summary>
        /// Handles the ElapsedTimeChanged event of the SimulationManager class.
        /// </summary>
        /// <param name="sender">Event sender object.</param>
        /// <param name="e">Item event arguments, containing the elapsed time double value.</param>
        private void SimulationManagerElapsedTimeChanged(object sender, ItemEventArgs<double> e)
        {
            // Formatted with the manager's current time unit. Only the elapsed time is redrawn,
            // not the whole view.
            _presentationModel.Time.ElapsedTime = _elapsedTimeService.GetElapsedTimeString(e.Item, _simulationManager.CurrentTimeUnit);
            _view.RefreshElapsedTime();
        }

        #endregion
    }
}
