/*
 * Shows the progress of a what-if simulation run and, when it ends, its results in a separate
 * dialog. The presenter built in the constructor drives the view through RefreshView, ShowResults
 * and ShowErrorRunningTheSimulation. Each of these runs its work on the UI thread through a
 * synchronous Invoke when called from another thread. Closing or cancelling is refused while the
 * presentation model reports a running simulation. The Cancel button asks the presenter to stop
 * and gives the hosting form a Cancel result.
 */
using System;
using System.Windows.Forms;

using PrireNor.PM.Resources.Simulation;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Controls.Simulation.Results.View;
using PrireNor.PM.UI.Simulation.WhatIf.PresentationModel;
using PrireNor.PM.UI.Simulation.WhatIf.Presenter;
using PrireNor.PM.UI.Simulation.WhatIf.Presenter.Mappers;

namespace PrireNor.PM.UI.Simulation.WhatIf.View
{
    /// <summary>
    /// Class to define the WhatIfSimulationView
    /// </summary>
    class WhatIfSimulationViewAdapter : PM.UI.Controls.Common.MVP.AbstractUserControlView
        <WhatIfPresentationModel, WhatIfPresentationModelInternal,
            IWhatIfSimulationPresenter, WhatIfSimulationPresenter,
            IWhatIfSimulationViewInternal>
    { }

    /// <summary>
    /// Inherits from WhatIfSimulationViewAdapter and implements IWhatIfSimulationViewInternal
    /// </summary>
    partial class WhatIfSimulationView : WhatIfSimulationViewAdapter, IWhatIfSimulationViewInternal, IValidable
    {
        private IWhatIfResultsMapper _whatIfResultsMapper;
        /// <summary>
        /// Builds a new results view each time results are shown.
        /// </summary>
        private ISimulationResultsViewFactory _simulationResultsViewFactory;

        /// <summary>
        /// Initializes a new instance of the view
        /// </summary>
        public WhatIfSimulationView(
            IWhatIfSimulationPresenterFactory presenterFactory,
            IWhatIfResultsMapper whatIfResultsMapper,
            ISimulationResultsViewFactory simulationResultViewFactory)
        {
            // Must run first: the designer creates _btnCancelStop, whose caption is replaced just
            // below with the localized one.
            this.InitializeComponent();

            this._btnCancelStop.Text = Resources.UI.Controls.CaptionStrings.FrmMessageBox_Cancel;
            this._whatIfResultsMapper = whatIfResultsMapper;
            this._simulationResultsViewFactory = simulationResultViewFactory;
            // The presenter is created last and receives this view. _presenter and
            // _presentationModel are declared in the base class.
            this._presenter = presenterFactory.Create(this);
        }

        #region IWhatIfSimulationView Members

        /// <summary>
        /// This function updates the view with the information
        /// of the presentation model.
        /// </summary>
        public void RefreshView()
        {
            // Invoke blocks the calling thread until UpdateView has finished on the UI thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                    {
                        this.UpdateView();
                    }));
            }
            else
            {
                this.UpdateView();
            }
        }

        /// <summary>
        /// This function shows the simulation results in a different screen.
        /// </summary>
        public void ShowResults()
        {
            // Because Invoke is synchronous and the results dialog is modal, a background caller
            // stays blocked until the user closes that dialog.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    this.ShowResultsImplementation();
                }));
            }
            else
            {
                this.ShowResultsImplementation();
            }
        }

        /// <summary>
        /// Shows an error in the simulation and cancels the simulation.
        /// </summary>
        public void ShowErrorRunningTheSimulation()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    this.ShowErrorRunningTheSimulationImplementation();
                }));
            }
            else
            {
                this.ShowErrorRunningTheSimulationImplementation();
            }
        }

        /// <summary>
        /// Shows the failure message owned by the parent form, then closes that form; ParentForm
        /// must not be null here.
        /// </summary>
        private void ShowErrorRunningTheSimulationImplementation()
        {
            MessageBoxPrireNor.Show(
                this.ParentForm,
                Resources.Simulation.Messages.RTD_SimulationFailed,
                Resources.UI.Messages.ApplicationTitle,
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);

            this.ParentForm.Close();
        }

        private void ShowResultsImplementation()
        {
            // The elapsed span is formatted with escaped separators, so 1 day, 2 h, 3 min and 4 s
            // prints as 01.02:03:04.
            MessageBoxPrireNor.Show(
                        String.Format(CaptionStrings.WhatIfAnalysis_CompletedIn + " {0}",
                        (this._presentationModel.Time.EndTime - this._presentationModel.Time.StartTime).ToString("dd\\.hh\\:mm\\:ss")),
                        Resources.UI.Messages.ApplicationTitle,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);

            // Initialize is called before SetResults on each freshly created results view.
            var simulationResultsView = this._simulationResultsViewFactory.Create();
            simulationResultsView.Presenter.Initialize();
            simulationResultsView.Presenter.SetResults(this._presentationModel.Results);

            // The dialog is disposed when the using block ends. It has no buttons, is resizable
            // and cannot shrink below 1000x600.
            using (var resultsDialog = new ControlDialog())
            {
                resultsDialog.Text = ResultTexts.SimulationResults;
                resultsDialog.ShowButtons(false);
                resultsDialog.Control = (Control)simulationResultsView;
                resultsDialog.Size = new System.Drawing.Size(1000, 600);
                resultsDialog.MinimumSize = new System.Drawing.Size(1000, 600);
                resultsDialog.FormBorderStyle = FormBorderStyle.Sizable;
                resultsDialog.MaximizeBox = true;
                resultsDialog.ShowDialog();
            }

            // After the results dialog closes, the ControlDialog hosting this view two levels up
            // is closed as well; any other host is left open.
            if (this.Parent.Parent is ControlDialog)
            {
                (this.Parent.Parent as ControlDialog).Close();
            }
        }

        #endregion

        /// <summary>
        /// This function updates the view with the presentarion model info
        /// </summary>
        private void UpdateView()
        {
            // Maximum is set before Value, so the new value is checked against the new range.
            this.simulationProgressBar.Maximum = this._presentationModel.TotalProgress;
            this.simulationProgressBar.Value = this._presentationModel.CurrentProgress;

            // The scenario label keeps its last text while no scenario name is set. With
            // replications it also shows the current replication number.
            if (!string.IsNullOrEmpty(this._presentationModel.CurrentScenarioName))
            {
                if (!this._presentationModel.HasReplications)
                {
                    this.scenarioLabel.Text = String.Format(CaptionStrings.WhatIfAnalysis_Simulating + " {0}", this._presentationModel.CurrentScenarioName);
                }
                else
                {
                    this.scenarioLabel.Text = String.Format(CaptionStrings.WhatIfAnalysis_Simulating + " {0} - " + CaptionStrings.WhatIfAnalysis_Replication + " {1}", this._presentationModel.CurrentScenarioName, this._presentationModel.CurrentReplicationNumber);
                }
            }

            // For example, a percentage of 40 gives "40% " followed by the completed caption.
            this.progressLabel.Text = String.Format("{0}% " + CaptionStrings.WhatIfAnalysis_Completed, this._presentationModel.CurrentProgressPercentage);
        }

        /// <summary>
        /// Shared by Validate and CanCancel: it shows a notice and returns false while a simulation
        /// runs, and returns true otherwise.
        /// </summary>
        private bool ValidateIfSimulationIsRunning()
        {
            if (_presentationModel.IsSimulationRunning)
            {
                MessageBoxPrireNor.Show(
                    CaptionStrings.WhatIfAnalysis_CancelFirst,
                    Resources.UI.Messages.ApplicationTitle,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);

                return false;
            }

            return true;
        }

        /// <summary>
        /// The presenter is stopped first, then DialogResult is set on the containing form, which
        /// closes that form when it was shown modally.
        /// </summary>
        private void BtnCancelStop_Click(object sender, EventArgs e)
        {
            _presenter.StopSimulation();
            this.FindForm().DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Validates if it can be closed. If simulation is being executed show a message.
        /// </summary>
        /// <returns></returns>
        bool IValidable.Validate()
        {
            // Explicit interface member, reachable only through an IValidable reference.
            return ValidateIfSimulationIsRunning();
        }

        /// <summary>
        /// Checks whether the view can be cancelled. If simulation is being executed show a message.
        /// </summary>
        /// <returns>Returns true if the simulation is not being currently executed.</returns>
        public bool CanCancel()
        {
            return ValidateIfSimulationIsRunning();
        }
    }
}
