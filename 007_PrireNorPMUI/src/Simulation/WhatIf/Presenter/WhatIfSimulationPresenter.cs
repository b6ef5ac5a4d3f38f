/*
 * Runs a what-if simulation for selected BPSim scenarios and keeps an internal presentation model
 * in step with it for the view. The constructor takes one simulation manager from the factory and
 * subscribes to its started, completed, failed and replication-completed events, and
 * DisposePresenter removes those subscriptions. LoadScenariosAndStartSimulation resets the model,
 * stores the diagram and scenario lists, filters the selected scenarios, counts the expected
 * progress steps and calls RunSimulation. Progress, results and errors then arrive through the
 * event handlers, which update the model and push it to the view. StopSimulation acts only while
 * the model says a run is in progress.
 */
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.Interfaces.Simulation;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Common.PresentationModel;
using PrireNor.PM.UI.Simulation.WhatIf.Presenter.Mappers;
using PrireNor.PM.UI.Simulation.WhatIf.PresentationModel;
using PrireNor.PM.UI.Simulation.WhatIf.View;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.Resources.Simulation;
using PrireNor.PM.UI.Logic;
using System;
using System.Collections.Generic;
using Resource = PrireNor.PM.Resources.UI;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

namespace PrireNor.PM.UI.Simulation.WhatIf.Presenter
{
    internal class WhatIfSimulationPresenter :
        AbstractPresenter<IWhatIfSimulationViewInternal, WhatIfPresentationModel, WhatIfPresentationModelInternal, IWhatIfSimulationPresenter, WhatIfSimulationPresenter>,
        IWhatIfSimulationPresenter
	{
        #region Attributes

        /// <summary>
        /// Created once in the constructor and used for every run, so the handlers attached there
        /// stay in place until DisposePresenter detaches them.
        /// </summary>
        private IWhatIfSimulationManager _simulationManager;
        /// <summary>
        /// Turns raw simulation results into the view's results model, using the simulation level
        /// from the preferences.
        /// </summary>
        private IWhatIfResultsMapper _whatIfResultsMapper;
        private ISimulationPreferences _simulationPreferences;
        private IModelerRuntime _modelerRuntime;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WhatIfSimulationPresenter" /> class.
        /// </summary>
        /// <param name="view">Asociated view</param>
        /// <param name="simulationManagerFactory">Simulation manager factory</param>
        /// <param name="whatIfResultsMapper">What-if results mapper</param>
        /// <param name="simulationPreferences">Simulation preferences</param>
        /// <param name="modelerRuntime">Modeler runtime helper</param>
        public WhatIfSimulationPresenter(
            [Assisted] IWhatIfSimulationViewInternal view,
            ObjectProvider<IWhatIfSimulationManager> simulationManagerFactory,
            IWhatIfResultsMapper whatIfResultsMapper,
            ISimulationPreferences simulationPreferences,
            IModelerRuntime modelerRuntime
            )
            : base(view)
        {
            this._whatIfResultsMapper = whatIfResultsMapper;
            this._simulationPreferences = simulationPreferences;
            this._modelerRuntime = modelerRuntime;

            this._simulationManager = simulationManagerFactory.GetInstance();

            // Each subscription here has a matching removal in DisposePresenter; without it the
            // manager would keep referencing this presenter and could call its handlers after
            // disposal.
            this._simulationManager.SimulationStarted += new EventHandler(this.SimulationManager_WhatIfSimulationStarted);
            this._simulationManager.SimulationCompleted += new EventHandler<SimulationResultsEventArgs>(this.SimulationManager_WhatIfSimulationCompleted);
            this._simulationManager.SimulationFailed += new EventHandler<ExceptionEventArgs>(this.SimulationManager_WhatIfSimulationFailed);
            this._simulationManager.ScenarioReplicationCompleted += new EventHandler<SimulationScenarioEventArgs>(this.SimulationManager_ScenarioReplicationCompleted);
        }
        #endregion

        /// <summary>
        /// Only the count is checked: a null or empty list gives false and the warning caption,
        /// anything else gives true with message left null.
        /// </summary>
        public bool CanStartSimulation(List<IdNameItem> selectedScenarios, out string message)
        {
            message = null;

            // Check at least one scenario was selected
            if (selectedScenarios == null || selectedScenarios.Count < 1)
            {
                message = CaptionStrings.WhatIfAnalysis_SelectScenariosWarning;
                return false;
            }

            return true;
        }

        #region Methods

        /// <summary>
        /// Replaces the whole internal model, so previous results, progress counters and selection
        /// are discarded, and the buttons go to their idle state: start enabled, list enabled,
        /// Close caption.
        /// </summary>
        public override void Initialize()
        {
            this._presentationModel = new WhatIfPresentationModelInternal();
            this._presentationModel.PublicModel = new WhatIfPresentationModel();
            this._presentationModel.IsSimulationRunning = false;
            this._presentationModel.ViewState.CancelStopButtonText = Resource.MenuStrings.Close;
            this._presentationModel.ViewState.IsScenariosListEnabled = true;
            this._presentationModel.ViewState.IsStartButtonEnabled = true;
            this._presentationModel.ViewState.StartButtonText = CaptionStrings.WhatIfAnalysis_Start;

            this.Refresh();
        }

        /// <summary>
        /// The order is required: Initialize creates the model that LoadScenarios writes into, and
        /// StartSimulation reads the Diagram and SelectedScenarios that LoadScenarios stored.
        /// </summary>
        public void LoadScenariosAndStartSimulation(DiagramModel diagramModel, Collaboration diagram, List<IdNameItem> selectedScenarios)
        {
            this.Initialize();
            this.LoadScenarios(diagramModel, diagram, selectedScenarios);
            this.StartSimulation();
            // StartSimulation already refreshed before calling RunSimulation; this call
            // republishes the model once that call returns, including anything ManageException
            // changed.
            this.Refresh();
        }

        public override void Refresh()
        {
            // The reference is reassigned on every refresh because Initialize may have replaced
            // the model object.
            this._view.PresentationModelInternal = this._presentationModel;
            this._view.RefreshView();
        }

        public void StopSimulation()
        {
            // Completion and failure both clear IsSimulationRunning, so after them, or on a second
            // call, this method does nothing.
            if (this._presentationModel.IsSimulationRunning)
            {
                this._simulationManager.StopSimulation();
                this._presentationModel.IsSimulationRunning = false;
                this.Refresh();
            }
        }

        private void LoadScenarios(DiagramModel diagramModel, Collaboration diagram, List<IdNameItem> selectedScenarios)
        {
            this._presentationModel.PublicModel.DiagramModel = diagramModel;
            this._presentationModel.PublicModel.Diagram = diagram;

            // Needs diagram and its BPSimData to be non-null. AllScenarios holds every scenario of
            // the diagram as Id/Name pairs, whatever was selected.
            this._presentationModel.AllScenarios = diagram.BPSimData.Scenarios.ConvertAll<IdNameItem>(
                delegate(Scenario s)
                {
                    return new IdNameItem() { Id = s.Id, Name = s.Name };
                }
                );

            // The caller's list is stored as is; later filtering and name lookups read this same
            // list.
            this._presentationModel.SelectedScenarios = selectedScenarios;
        }

        /// <summary>
        /// Shared by exceptions thrown directly by RunSimulation and by the SimulationFailed event:
        /// it logs the exception, clears the running flag, keeps its message for the view and shows
        /// the error.
        /// </summary>
        private void ManageException(Exception ex)
        {
            this._modelerRuntime.Log.LogException(ex);
            this._presentationModel.IsSimulationRunning = false;
            this._presentationModel.ErrorMessage = ex.Message;
            this._view.PresentationModelInternal = this._presentationModel;
            this._view.ShowErrorRunningTheSimulation();
        }

        private void StartSimulation()
        {
            List<Scenario> allScenarios = this._presentationModel.PublicModel.Diagram.BPSimData.Scenarios;
            // Keeps each diagram scenario whose Id equals the Id of some selected item, in diagram
            // order. With diagram scenarios A, B, C and selection C, A the result is A, C;
            // selected Ids missing from the diagram are dropped, and duplicate selections add
            // nothing.
            this._presentationModel.PublicModel.WhatIfScenarios = allScenarios.FindAll(
                delegate(Scenario s)
                {
                    return this._presentationModel.SelectedScenarios.Find(
                        delegate(IdNameItem si)
                        {
                            return String.Compare(si.Id, s.Id) == 0;
                        }) != null;
                });

            // The running state locks the start button and the scenario list and turns Close into
            // Cancel.
            this._presentationModel.IsSimulationRunning = true;
            this._presentationModel.ViewState.CancelStopButtonText = Resource.Controls.CaptionStrings.FrmMessageBox_Cancel;
            this._presentationModel.ViewState.IsStartButtonEnabled = false;
            this._presentationModel.ViewState.IsScenariosListEnabled = false;
            // TotalProgress must be set before the run starts, because the replication-completed
            // handler divides by it.
            this.GetTotalProgress();
            this.Refresh();

            try
            {
                // The preference value is cast to the SimulationLevel enum of the
                // business-entities interfaces.
                this._simulationManager.RunSimulation(
                    this._presentationModel.PublicModel.DiagramModel,
                    this._presentationModel.PublicModel.Diagram,
                    this._presentationModel.PublicModel.WhatIfScenarios,
                    (PrireNor.PM.BusinessEntities.Interfaces.SimulationLevel)this._simulationPreferences.SimulationLevel);
            }
            catch (Exception ex)
            {
                this.ManageException(ex);
            }
        }

        /// <summary>
        /// Counts the replication-completed events the run should raise: the Replication value when
        /// it is specified and positive, otherwise 1. Scenarios with Replication 5, with no
        /// replication, and with Replication 0 give 5 + 1 + 1 = 7.
        /// </summary>
        private void GetTotalProgress()
        {
            int total = 0;

            foreach (Scenario scenario in this._presentationModel.PublicModel.WhatIfScenarios)
            {
                if (scenario.ScenarioParameters != null && scenario.ScenarioParameters.ReplicationSpecified && scenario.ScenarioParameters.Replication > 0)
                {
                    total += scenario.ScenarioParameters.Replication;
                }
                else
                {
                    total++;
                }
            }

            this._presentationModel.TotalProgress = total;
        }

        #endregion Methods

        #region IDisposable implementation

        protected override void DisposePresenter()
        {
            base.DisposePresenter();

            // Removal with new delegate instances works because delegates with the same target and
            // method compare equal.
            this._simulationManager.SimulationStarted -= new EventHandler(this.SimulationManager_WhatIfSimulationStarted);
            this._simulationManager.SimulationCompleted -= new EventHandler<SimulationResultsEventArgs>(this.SimulationManager_WhatIfSimulationCompleted);
            this._simulationManager.SimulationFailed -= new EventHandler<ExceptionEventArgs>(this.SimulationManager_WhatIfSimulationFailed);
            this._simulationManager.ScenarioReplicationCompleted -= new EventHandler<SimulationScenarioEventArgs>(this.SimulationManager_ScenarioReplicationCompleted);
        }

        #endregion IDisposable implementation

        #region Events

        private void SimulationManager_WhatIfSimulationFailed(object sender, ExceptionEventArgs e)
        {
            this.ManageException(e.Exception);
        }

        private void SimulationManager_WhatIfSimulationCompleted(object sender, SimulationResultsEventArgs e)
        {
            // Paired with the StartTime set by the started handler.
            this._presentationModel.Time.EndTime = DateTime.Now;
            this._presentationModel.IsSimulationRunning = false;
                                                
            // Refreshing first shows the stopped state; since the view then holds this same model
            // object, Results set below is visible to ShowResults without another refresh.
            this.Refresh();

            this._presentationModel.Results = this._whatIfResultsMapper.GetViewModel(e.Results, this._simulationPreferences.SimulationLevel);
            this._view.ShowResults();            
        }

        private void SimulationManager_WhatIfSimulationStarted(object sender, EventArgs e)
        {
            this._presentationModel.Time.StartTime = DateTime.Now;
        }

        private void SimulationManager_ScenarioReplicationCompleted(object sender, SimulationScenarioEventArgs e)
        {
            // The event's ScenarioName is matched against scenario Ids. HasReplications changes
            // only when the scenario is found and has parameters, otherwise the earlier value
            // stays.
            Scenario scenario = this._presentationModel.PublicModel.Diagram.BPSimData.Scenarios.Find(delegate(Scenario scenario1) { return scenario1.Id.Equals(e.ScenarioName); });
            if (scenario != null && scenario.ScenarioParameters != null)
            {
                this._presentationModel.HasReplications = scenario.ScenarioParameters.ReplicationSpecified;
            }

            // Each event counts one step, and the counter starts fresh because Initialize creates
            // a new model for each run. With CurrentProgress 3 and TotalProgress 7, 3 / 7 * 100 =
            // 42.86, and the int cast truncates it to 42.
            this._presentationModel.CurrentProgress++;
            // Expects the event's ScenarioName to equal the Id of one of the selected items, whose
            // Name is shown as the current scenario.
            this._presentationModel.CurrentScenarioName = this._presentationModel.SelectedScenarios.Find(delegate(IdNameItem s) { return s.Id.Equals(e.ScenarioName); }).Name;
            this._presentationModel.CurrentReplicationNumber = e.ReplicationNumber;
            this._presentationModel.CurrentProgressPercentage = (int)((((double)this._presentationModel.CurrentProgress) / ((double)this._presentationModel.TotalProgress)) * 100);
            this.Refresh();
        }

        #endregion Events
    }
}
