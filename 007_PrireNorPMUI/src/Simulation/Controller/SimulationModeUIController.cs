/*
 * Drives the simulation mode of the diagram editor. It listens for the simulation ribbon's
 * commands and answers each one with a modal ControlDialog that either edits or runs the active
 * scenario in ActiveDiagram's BPSim data. The constructor attaches the ribbon handlers and the
 * levels crumb's LevelChanged handler, and Dispose detaches the ribbon handlers. The caller must
 * assign ActiveDiagram before EnableSimulationMode or any ribbon command runs, because only the
 * two run handlers test it for null. The ribbon presenter's PresentationModel holds the current
 * scenario id, which UpdateCurrentScenario writes into the diagram's data and then shows on the
 * levels crumb.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Interfaces;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.Resources;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Common.PresentationModel;
using PrireNor.PM.UI.Controls.Simulation;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.View;
using PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.Presenter;
using PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.Presenter;
using PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.View;
using PrireNor.PM.UI.Simulation.Ribbon.Presenter;
using PrireNor.PM.UI.Simulation.RTD.Presenter;
using PrireNor.PM.UI.Simulation.RTD.View;
using PrireNor.PM.UI.Simulation.WhatIf;
using PrireNor.PM.UI.Simulation.WhatIf.View;
using PrireNor.PM.UI.Logic;
using PrireNor.Commons;
using SimulationLevel = Prirenor.PM.BusinessEntities.Simulation.BPSim.SimulationLevel;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.PM.UI.Simulation.Controller
{
    internal class SimulationModeUIController : ISimulationModeUIController, IDisposable
    {
        #region Public Properties

        /// <summary>
        /// Set from outside the class. Most handlers go through
        /// ActiveDiagram.EditedDiagram.BPSimData without a null check, so it must hold a diagram
        /// while simulation mode is in use.
        /// </summary>
        public DiagramFlowChart ActiveDiagram
        {
            get;
            set;
        }

        #endregion

        #region Private members

        /// <summary>
        /// Serves two roles: it is the source of every ribbon command event, and its
        /// PresentationModel carries SimulationData and CurrentScenarioId, which
        /// UpdateCurrentScenario reads back.
        /// </summary>
        private ISimulationRibbonPresenter _simulationRibbonPresenter;
        /// <summary>
        /// Supplies DiagramModel, whose Resources collection is the reference list for the resource
        /// checks and editors. HaveChanged is raised on it when the simulation level is stored.
        /// </summary>
        private IElementManager _elementManager;
        private ISimulationViewFactory _simulationViewFactory;        
        private IWhatIfSimulationViewFactory _whatIfSimulationViewFactory;        
        private ICalendarsEditorViewFactory _calendarsEditorViewFactory;
        private IResourcesEditorViewFactory _resourcesEditorViewFactory;
        private ILevelsCrumbPresenter _levelsCrumbPresenter;        
        /// <summary>
        /// Told to update after every level change, before the ribbon is refreshed.
        /// </summary>
        private SimulationModeUIManager _simulationModeUIManager;
        
        #endregion

        #region Events

        /// <summary>
        /// Raised by CloseSimulationMode with the ribbon's own sender and arguments, after the
        /// levels crumb has been hidden.
        /// </summary>
        public event EventHandler OnCloseSimulationMode;
        /// <summary>
        /// Raised when the resources editor asks to edit the model's resources, with this
        /// controller as the sender.
        /// </summary>
        public event EventHandler OnEditModelPerformers;
        public event EventHandler OnShowCalendarsEditor;

        #endregion

        #region Constructors

        public SimulationModeUIController(
            ISimulationRibbonPresenter simulationRibbonPresenter,
            IElementManager elementManager,
            ISimulationViewFactory simulationViewFactory,            
            IWhatIfSimulationViewFactory whatIfSimulationViewFactory,
            ICalendarsEditorViewFactory calendarsEditorViewFactory,
            IResourcesEditorViewFactory resourcesEditorViewFactory,
            ILevelsCrumbPresenter levelsCrumbPresenter,
            SimulationModeUIManager simulationModeUIManager)
        {
            // Establish private members
            this._elementManager = elementManager;
            this._simulationRibbonPresenter = simulationRibbonPresenter;
            this._simulationViewFactory = simulationViewFactory;            
            this._whatIfSimulationViewFactory = whatIfSimulationViewFactory;
            this._calendarsEditorViewFactory = calendarsEditorViewFactory;
            this._resourcesEditorViewFactory = resourcesEditorViewFactory;
            this._levelsCrumbPresenter = levelsCrumbPresenter;
            // Subscribed here directly, outside AsignEventHandlers and UnAsignEventHandlers.
            this._levelsCrumbPresenter.LevelChanged += LevelsCrumbPresenter_LevelChanged;
            this._simulationModeUIManager = simulationModeUIManager;
            // Attaches the ribbon handlers during construction, so ribbon commands reach this
            // controller as soon as it exists.
            this.AsignEventHandlers();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Shows the levels crumb and refreshes the ribbon for the simulation mode
        /// </summary>
        public void EnableSimulationMode()
        {
            // The scenario name is set before Show so the crumb displays it the first time it
            // appears. This throws if ActiveDiagram has not been assigned.
            this._levelsCrumbPresenter.ActiveScenarioName = this.ActiveDiagram.EditedDiagram.BPSimData.GetActiveScenario().Name; // adding active scenario name to the control
            this._levelsCrumbPresenter.Show();            
            // Refreshing the ribbon also puts the levels crumb into the correct state.
            this._simulationRibbonPresenter.Refresh();
        }

        #endregion

        #region Ribbon Events         
        
        /// <summary>
        /// Edits the active scenario's properties in a single-button dialog, then syncs the ribbon
        /// and the crumb with the result.
        /// </summary>
        private void ChangeScenarioProperties(object sender, EventArgs e)
        {
            ScenarioParametersControl scenarioParameters = new ScenarioParametersControl();
            // The control works on the active scenario object itself, so GetModel after the dialog
            // writes the edits back to that scenario.
            scenarioParameters.SetModel(this.ActiveDiagram.EditedDiagram.BPSimData.GetActiveScenario());
            using (ControlDialog formDialog = new ControlDialog())
            {
                formDialog.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
                formDialog.Control = scenarioParameters;                
                formDialog.MaximizeBox = false;
                formDialog.OneButton();
                formDialog.Text = Resources.Simulation.Messages.ScenarioProperties_Caption;
                formDialog.TextAcceptButton = Resources.UI.Controls.CaptionStrings.FrmMessageBox_Ok;
                formDialog.ShowDialog();
                // Runs however the dialog was closed, because it has only one button.
                scenarioParameters.GetModel();
            }
            this._simulationRibbonPresenter.PresentationModel.SimulationData = this.ActiveDiagram.EditedDiagram.BPSimData;
            // Re-reads the active scenario id so the ribbon's selection matches the data before
            // UpdateCurrentScenario uses it to set the active scenario again.
            this._simulationRibbonPresenter.PresentationModel.CurrentScenarioId = this._simulationRibbonPresenter.PresentationModel.SimulationData.GetActiveScenario().Id;
            this._simulationRibbonPresenter.Refresh();
            this.UpdateCurrentScenario();
        }

        /// <summary>
        /// Returns true only if there is exactly one parameter set per model resource and every set
        /// has a non-null Quantity with non-null Items. Level3 also requires every Items list to be
        /// non-empty. Level4 requires at least one Items list with more than one entry. Example:
        /// three resources and three sets with item counts 1, 1, 1 pass the Level3 check and fail
        /// the Level4 check.
        /// </summary>
        private bool ContainsResourceParametersQuantity(List<ElementParameters> parameters, SimulationLevel level)
        {
            // The comparison is by count only; which resources the sets refer to is not checked
            // here. An empty list fails at once.
            if (parameters.Count == 0 || parameters.Count != this._elementManager.DiagramModel.Resources.Count)
            {
                return false;
            }
            
            // The null checks run in order so that the next lambda can read Quantity.Items without
            // a null reference.
            if (parameters.FindAll(parameter => parameter.ResourceParameters.Quantity == null).Count > 0)
            {
                return false;
            }

            if (parameters.FindAll(parameter => parameter.ResourceParameters.Quantity.Items == null).Count > 0)
            {
                return false;
            }

            if (level == SimulationLevel.Level3)
            {
                if (parameters.FindAll(parameter => parameter.ResourceParameters.Quantity.Items.Count == 0).Count > 0)
                {
                    return false;
                }
            }

            if (level == SimulationLevel.Level4)
            {
                // Only one resource needs more than one quantity item for this to pass; the rest
                // may have a single item.
                if (parameters.FindAll(parameter => parameter.ResourceParameters.Quantity.Items.Count > 1).Count == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Keeps the element parameter sets whose ElementRef equals the BpmnId of some resource in
        /// the diagram model, in their original order. Parameters for tasks or other elements are
        /// dropped.
        /// </summary>
        private List<ElementParameters> GetResourceParameters(List<ElementParameters> parameters)
        {
            List<ElementParameters> resourceParameters = new List<ElementParameters>();
            bool existsResource;
            foreach (ElementParameters elementParameters in parameters)
            {
                ElementCollection<Resource> resources = this._elementManager.DiagramModel.Resources;

                // Looks up the resource by CompareTo returning 0. A set with no matching resource
                // is skipped.
                existsResource = resources.Exists(resource => resource.BpmnId.CompareTo(elementParameters.ElementRef) == 0);

                if (existsResource)
                {
                    resourceParameters.Add(elementParameters);
                }
            }

            return resourceParameters;
        }

        /// <summary>
        /// Decides whether a plain run may start. At levels other than 3 and 4 no checks are made.
        /// Where a check fails, the user is asked whether to continue and the answer is returned.
        /// In every other path the final return yields true, so false comes only from the user
        /// answering No.
        /// </summary>
        private bool IsValidModel()
        {
            bool isValidModel = true;

            // Calculate current simulation Level
            SimulationLevel currentLevel = ServiceLocator.GlobalLazyComponentForLegacyCode<ISimulationPreferences>.Service.SimulationLevel;

            if (currentLevel == SimulationLevel.Level3
                || currentLevel == SimulationLevel.Level4)
            {
                Scenario scenario = this.ActiveDiagram.EditedDiagram.BPSimData.GetActiveScenario();

                // Restricts the active scenario's parameters to resource parameters before
                // counting them against the model's resources.
                List<ElementParameters> elementsParameters = this.GetResourceParameters(scenario.ElementParameters);

                if (currentLevel == SimulationLevel.Level3)
                {
                    isValidModel = this.ContainsResourceParametersQuantity(elementsParameters, SimulationLevel.Level3);

                    if (!isValidModel)
                    {
                        if (MessageBoxPrireNor.Show(Resources.Simulation.Messages.QuantityResourcesNotDefined + " " + Resources.Simulation.Messages.WantContinue,
                            Resources.UI.Messages.ApplicationTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                        {
                            return true;
                        }
                        
                        return false;
                    }
                }

                if (currentLevel == SimulationLevel.Level4)
                {
                    string message = string.Empty;

                    // At Level4 the Level3 quantity check runs first, only to decide whether the
                    // quantities message belongs in the prompt.
                    isValidModel = this.ContainsResourceParametersQuantity(elementsParameters, SimulationLevel.Level3);

                    if (!isValidModel)
                    {
                        message = Resources.Simulation.Messages.QuantityResourcesNotDefined + "\n";
                    }

                    // This result, together with an empty calendar list, adds the calendars
                    // message. Example: every resource has exactly one quantity item and calendars
                    // exist, so the Level3 check passes, this check fails, and the prompt shows
                    // only the calendars message followed by the question.
                    isValidModel = this.ContainsResourceParametersQuantity(elementsParameters, SimulationLevel.Level4);

                    if (!isValidModel || scenario.Calendars.Count == 0)
                    {
                        message = message + Resources.Simulation.Messages.NotDefinedCalendars + "\n";
                    }

                    // Both failures are gathered into one prompt, so the user answers once.
                    if (!string.IsNullOrEmpty(message))
                    {
                        message = message + "\n" + Resources.Simulation.Messages.WantContinue;
                        if (MessageBoxPrireNor.Show(message, Resources.UI.Messages.ApplicationTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                        {
                            return true;
                        }
                        
                        return false;
                    }                    
                }
            }

            // Reached only when no prompt was shown.
            return isValidModel;
        }

        /// <summary>
        /// Runs a plain simulation in a maximized, resizable dialog that has no buttons. Nothing
        /// happens when there is no diagram or the user declines after a failed model check.
        /// </summary>
        private void RunSimulation(object sender, EventArgs e)
        {
            // Verify that the active diagram exists 
            if (this.ActiveDiagram == null)
            {
                return;
            }

            // Verify that the model has the required parameters 
            if (!this.IsValidModel())
            {
                return;
            }

            // The presenter is initialized before its model is set, and Refresh is deferred until
            // the form is first shown.
            using (ControlDialog formDialog = new ControlDialog())
            {
                // Create the simulation view using the factory
                var simulationView = this._simulationViewFactory.Create();

                // Initialize the presenter 
                simulationView.Presenter.Initialize();

                // Set the simulation view's model 
                simulationView.Presenter.SetModel(this._elementManager.DiagramModel, this.ActiveDiagram.EditedDiagram);

                // Add the simulation view to the form
                formDialog.Control = (Control)simulationView;
                formDialog.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable; // Diagram view can be resized to chage prameters' position
                formDialog.MaximizeBox = true;
                // Size applies when the window is restored from the maximized state set below.
                formDialog.Size = new System.Drawing.Size(800, 600);
                formDialog.Text = Resources.Simulation.CaptionStrings.ProcessSimulation;
                formDialog.WindowState = FormWindowState.Maximized;
                formDialog.ShowButtons(false);

                // Show form dialog

                formDialog.Shown += (o, ea) =>
                    {
                        simulationView.Presenter.Refresh();
                    };
                formDialog.ShowDialog();
            }
        }       

        /// <summary>
        /// Lets the user pick scenarios, then starts the what-if runs and shows their progress
        /// dialog. The second dialog opens only if the selection dialog closed with OK.
        /// </summary>
        private void RunWhatIfSimulation(object sender, EventArgs e)
        {
            // Verify that the active diagram exists
            if (this.ActiveDiagram != null)
            {                                                                
                List<IdNameItem> selectedScenarios = new List<IdNameItem>();

                DialogResult dialogResult = DialogResult.None;

                // Open the scenarios selection control dialog
                using (ControlDialog simulationScenariosDialog = new ControlDialog())
                {
                    // Create scenario selection View
                    WhatIfScenariosSelectionControl scenariosSelectionView = new WhatIfScenariosSelectionControl(this.ActiveDiagram.EditedDiagram);

                    simulationScenariosDialog.Control = scenariosSelectionView;
                    simulationScenariosDialog.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
                    simulationScenariosDialog.MaximizeBox = false;
                    simulationScenariosDialog.Size = new System.Drawing.Size(360, 400);
                    simulationScenariosDialog.Text = Resources.Simulation.CaptionStrings.WhatIfAnalysis_ScenariosDialogText;
                    simulationScenariosDialog.ShowButtons(true);
                    simulationScenariosDialog.TextAcceptButton = Resources.Simulation.CaptionStrings.WhatIfAnalysis_Start;
                    simulationScenariosDialog.ShowDialog();

                    // Selected scenarios are read after the selection dialog closes, whatever its
                    // result; the OK check below decides whether they are used.
                    selectedScenarios = scenariosSelectionView.SelectedScenarios;

                    dialogResult = simulationScenariosDialog.DialogResult;
                }

                if (dialogResult == DialogResult.OK)
                {
                    // Open the simulation diagram view and initialize simulations
                    using (ControlDialog simulationDiagramView = new ControlDialog())
                    {
                        // Create simulation diagram view presenter using the factory
                        var whatIfSimulationView = this._whatIfSimulationViewFactory.Create();

                        // Simulations are started before the dialog is shown, so the view has its
                        // data when it opens. Its handle is made first: a run that ends at once then
                        // reports through Invoke on this thread, not from the simulation's thread.
                        IntPtr viewHandle = ((Control)whatIfSimulationView).Handle;
                        whatIfSimulationView.Presenter.LoadScenariosAndStartSimulation(this._elementManager.DiagramModel, this.ActiveDiagram.EditedDiagram, selectedScenarios);

                        // Add simulation diagram view to the form
                        simulationDiagramView.Control = (Control)whatIfSimulationView;
                        simulationDiagramView.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
                        simulationDiagramView.MaximizeBox = false;
                        simulationDiagramView.Size = new System.Drawing.Size(360, 225);
                        simulationDiagramView.Text = Resources.Simulation.CaptionStrings.WhatIfAnalysis;
                        // No buttons, so this dialog is closed through the view itself or the
                        // window frame.
                        simulationDiagramView.ShowButtons(false);

                        // Show dialog         
                        simulationDiagramView.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Handles the ManageScenarios toolbar control event. Shows the manage scenarios dialog
        /// and applies the changes made in it.
        /// </summary>
        private void ManageScenarios(object sender, EventArgs e)
        {
            // The control receives the diagram model, the edited diagram and its BPSim data, so
            // ApplyChanges can update the scenario set.
            ScenarioManagementControl scenarioManagementControl = new ScenarioManagementControl();
            // Load the data into the scenario management control
            scenarioManagementControl.SetModel(this._elementManager.DiagramModel, this.ActiveDiagram.EditedDiagram, this.ActiveDiagram.EditedDiagram.BPSimData);
            using (ControlDialog formDialog = new ControlDialog())
            {
                formDialog.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
                formDialog.Control = scenarioManagementControl;
                formDialog.MaximizeBox = false;
                formDialog.OneButton();
                formDialog.Text = Resources.Simulation.Messages.ScenarioManagement_Caption;
                formDialog.TextAcceptButton = Resources.UI.Controls.CaptionStrings.FrmMessageBox_Ok;
                formDialog.ShowDialog();

                // Retrieve the changes
                scenarioManagementControl.ApplyChanges();
            }

            // Update the scenario names list in the form
            this._simulationRibbonPresenter.PresentationModel.SimulationData = this.ActiveDiagram.EditedDiagram.BPSimData;
            // Re-reads the active scenario id so the ribbon's selection matches the data before
            // UpdateCurrentScenario uses it to set the active scenario again.
            this._simulationRibbonPresenter.PresentationModel.CurrentScenarioId = this._simulationRibbonPresenter.PresentationModel.SimulationData.GetActiveScenario().Id;
            this._simulationRibbonPresenter.Refresh();

            // Update the scenario in the model
            this.UpdateCurrentScenario();
        }

        /// <summary>
        /// Fired by the ribbon's scenario selector; CurrentScenarioId is the value applied.
        /// </summary>
        private void SetCurrentScenario(object sender, EventArgs e)
        {
            this.UpdateCurrentScenario();
        }

        /// <summary>
        /// Edits the active scenario's calendars. It is also wired to the resources editor's
        /// ShowCalendarsEditorEvent, so it can open on top of the resources dialog.
        /// </summary>
        private void ManageCalendars(object sender, EventArgs e)
        {
            var calendarsEditorView = this._calendarsEditorViewFactory.Create();

            ICalendarsPresenter calendarsEditorPresenter = calendarsEditorView.Presenter;
            // Initialize must run before the presentation model is filled, and Refresh must run
            // after it.
            calendarsEditorPresenter.Initialize();

            calendarsEditorPresenter.PresentationModel.Calendars = this.ActiveDiagram.EditedDiagram.BPSimData.GetActiveScenario().Calendars;

            calendarsEditorPresenter.Refresh();

            using (ControlDialog formDialog = new ControlDialog())
            {
                formDialog.Text = Resources.Simulation.CaptionStrings.Calendars_CalendarTitle;
                formDialog.OneButton();

                formDialog.Control = (Control)calendarsEditorPresenter.View;
                formDialog.Size = new System.Drawing.Size(750, 600);
                formDialog.FormBorderStyle = FormBorderStyle.FixedSingle;
                formDialog.MaximizeBox = false;
                formDialog.ShowDialog();

                // References to deleted calendars are removed from the active scenario by id,
                // before the edited list is stored back.
                if (calendarsEditorPresenter.PresentationModel.DeletedCalendars != null)
                {
                    calendarsEditorPresenter.RemoveCalendarsReferences(calendarsEditorPresenter.PresentationModel.DeletedCalendars.ConvertAll(c => c.Id), this.ActiveDiagram.EditedDiagram.BPSimData.GetActiveScenario());
                }

                // Replaces the scenario's calendar list with the editor's list after the dialog
                // closes.
                this.ActiveDiagram.EditedDiagram.BPSimData.GetActiveScenario().Calendars = calendarsEditorPresenter.PresentationModel.Calendars;
            }
        }

        /// <summary>
        /// Edits resource parameters for the active scenario against the model's resources. A new
        /// view and presenter come from the factory on each call, so the handlers attached here
        /// belong to that presenter only.
        /// </summary>
        private void ManageResources(object sender, EventArgs e)
        {
            var resourcesEditorView = this._resourcesEditorViewFactory.Create();

            IResourcesEditorPresenter resourcesEditorPresenter = resourcesEditorView.Presenter;
            resourcesEditorPresenter.Initialize();

            resourcesEditorPresenter.PresentationModel.CurrentScenario = this.ActiveDiagram.EditedDiagram.BPSimData.GetActiveScenario();
            resourcesEditorPresenter.PresentationModel.DiagramModelResources = this._elementManager.DiagramModel.Resources;

            resourcesEditorPresenter.EditModelResources += new EventHandler(this.EditModelResources);
            resourcesEditorPresenter.ShowCalendarsEditorEvent += ManageCalendars;

            resourcesEditorPresenter.Refresh();

            using (ControlDialog formDialog = new ControlDialog())
            {
                formDialog.Text = Resources.Simulation.CaptionStrings.Resources;
                formDialog.OneButton();

                formDialog.Control = (Control)resourcesEditorPresenter.View;

                formDialog.FormBorderStyle = FormBorderStyle.Sizable;
                formDialog.MaximizeBox = true;
                formDialog.Size = new System.Drawing.Size(580, 370);
                // MinimumSize equals the starting size, so the dialog can grow but never shrink
                // below it.
                formDialog.MinimumSize = new System.Drawing.Size(580, 370);
                formDialog.ShowDialog();

                // Writes the edited parameters back after the dialog closes, whatever its result.
                resourcesEditorPresenter.UpdateResourceParameters();
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Detaches exactly the eight ribbon handlers that AsignEventHandlers attaches.
        /// </summary>
        private void UnAsignEventHandlers()
        {
            this._simulationRibbonPresenter.OnRunSimulation -= this.RunSimulation;
            this._simulationRibbonPresenter.OnRunWhatIfSimulation -= this.RunWhatIfSimulation;
            this._simulationRibbonPresenter.OnManageScenarios -= this.ManageScenarios;
            this._simulationRibbonPresenter.OnChangeScenarioProperties -= this.ChangeScenarioProperties;
            this._simulationRibbonPresenter.OnSetCurrentScenario -= this.SetCurrentScenario;
            this._simulationRibbonPresenter.OnManageCalendars -= this.ManageCalendars;
            this._simulationRibbonPresenter.OnManageResources -= this.ManageResources;
            this._simulationRibbonPresenter.OnCloseSimulationMode -= this.CloseSimulationMode;
        }

        /// <summary>
        /// Updates the scenario in the model according to the scenario selected in the scenario combo box.
        /// </summary>
        private void UpdateCurrentScenario()
        {
            // Reads the id chosen on the ribbon and makes the scenario with an equal Id the active
            // one in the diagram's BPSim data.
            string scenarioId = this._simulationRibbonPresenter.PresentationModel.CurrentScenarioId;
            this.ActiveDiagram.EditedDiagram.BPSimData.SetActiveScenario(
                this.ActiveDiagram.EditedDiagram.BPSimData.Scenarios.Find(s => s.Id.Equals(scenarioId)));

            // Refresh the level crumb button because, changing the scenario will change the current scenario name
            this._levelsCrumbPresenter.ActiveScenarioName = this.ActiveDiagram.EditedDiagram.BPSimData.GetActiveScenario().Name;
            // Refreshing the crumb shows the name taken from the scenario that is now active.
            this._levelsCrumbPresenter.Refresh();
        }

        /// <summary>
        /// Each ribbon command maps to one handler. Dispose removes the same set through
        /// UnAsignEventHandlers.
        /// </summary>
        private void AsignEventHandlers()
        {
            // Asign the event handlers to the ribbon events
            this._simulationRibbonPresenter.OnRunSimulation += this.RunSimulation;
            this._simulationRibbonPresenter.OnRunWhatIfSimulation += this.RunWhatIfSimulation;
            this._simulationRibbonPresenter.OnManageScenarios += this.ManageScenarios;
            this._simulationRibbonPresenter.OnChangeScenarioProperties += this.ChangeScenarioProperties;
            this._simulationRibbonPresenter.OnSetCurrentScenario += this.SetCurrentScenario;
            this._simulationRibbonPresenter.OnManageCalendars += this.ManageCalendars;
            this._simulationRibbonPresenter.OnManageResources += this.ManageResources;
            this._simulationRibbonPresenter.OnCloseSimulationMode += this.CloseSimulationMode;
        }

        /// <summary>
        /// Reacts to a level choice on the crumb. The level is read from global preferences, not
        /// from the event.
        /// </summary>
        private void LevelsCrumbPresenter_LevelChanged(object sender, EventArgs e)
        {
            SimulationLevel simulationLevel = ServiceLocator.GlobalLazyComponentForLegacyCode<ISimulationPreferences>.Service.SimulationLevel;

            // This lines were added because, if the simulation data is cleared when changing the simulation level, 
            // the model must initialize the simulation level with the default value. En EPM diagrams this code
            // must not be executed because always, the simulation level must be obtained from the preferences.
            if (this.ActiveDiagram != null)
            {
                // The stored level is a string compared with the enum's ToString. Example:
                // preferences give Level4 while the data holds "Level3", so the level is stored as
                // "Level4" and both the diagram and the element manager are marked as changed.
                if (this.ActiveDiagram.EditedDiagram != null && this.ActiveDiagram.EditedDiagram.BPSimData.SimulationLevel.CompareTo(simulationLevel.ToString()) != 0)
                {
                    this.ActiveDiagram.EditedDiagram.HasChanged = true;
                    this._elementManager.HaveChanged = true;

                    this.ActiveDiagram.EditedDiagram.BPSimData.SimulationLevel = simulationLevel.ToString();
                }
            }

            // Runs even when no diagram is active or the level was unchanged.
            this._simulationModeUIManager.UpdateSimulationLevel();

            this._simulationRibbonPresenter.Refresh(); // Refresh ribbon puts the level crumb in the correct state
        }

        /// <summary>
        /// Relays the resources editor's request outward with this controller as the sender.
        /// </summary>
        private void EditModelResources(object sender, EventArgs e)
        {
            if (this.OnEditModelPerformers != null)
            {
                this.OnEditModelPerformers(this, new EventArgs());
            }
        }
        #endregion

        #region Private events
        private void CloseSimulationMode(object sender, System.EventArgs e)
        {
            // The crumb is hidden before subscribers handle the close.
            this._levelsCrumbPresenter.Hide();

            if (this.OnCloseSimulationMode != null)
            {
                this.OnCloseSimulationMode(sender, e);
            }
        }
        #endregion

        /// <summary>
        /// Unasigns event handlers
        /// </summary>
        public void Dispose()
        {
            // Only the ribbon handlers are detached here.
            this.UnAsignEventHandlers();
        }
    }
}
