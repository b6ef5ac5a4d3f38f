/*
 * Lets the user pick, add, copy, delete, export and view the results of the scenarios held in a
 * ProcessAnalysisData. SetModel must run before any button is used, because every action reads
 * _pafData and _diagram. The combo stores each scenario's Id as its value and its Name as its
 * text, in the same order as the Scenarios list. Changing the selection first writes the editor's
 * contents back into the old scenario, then finds the new one by Id, marks it active on the data
 * and shows it in the embedded editor. Add and copy append to the list and select the last item,
 * and delete removes the selection and reloads the list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Controls.Common;
using DevComponents.DotNetBar;

namespace PrireNor.PM.UI.Controls.Property.PAF
{
    /// <summary>
    /// Represents a default scenario management control
    /// </summary>
    public partial class ScenarioManagementControl : UserControl
    {
        #region Members

        /// <summary>
        /// Set by SetModel; the add, copy, delete and name methods dereference it without a null
        /// check.
        /// </summary>
        private Prirenor.PM.BusinessEntities.PAF.ProcessAnalysisData _pafData;
        private PrireNor.PM.BusinessEntities.BPMN20.Collaboration _diagram;
        /// <summary>
        /// The scenario currently shown in the editor, or null when nothing is selected; edits
        /// reach it only through UpdateSelectedScenario.
        /// </summary>
        private Prirenor.PM.BusinessEntities.PAF.Scenario _selectedScenario;

        #endregion
        #region Constructors

        public ScenarioManagementControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Apply changes
        /// </summary>
        public void ApplyChanges()
        {
            // Callers should call this before reading the data, so that edits still held only in
            // the editor are copied into the selected scenario.
            UpdateSelectedScenario();
        }

        /// <summary>
        /// Set Business Entities Model to populate the control
        /// </summary>
        /// <param name="pafData">Pafdata</param>
        /// <param name="diagram">Process diagram</param>
        public void SetModel(Prirenor.PM.BusinessEntities.PAF.ProcessAnalysisData pafData, PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram)
        {
            _pafData = pafData;
            _diagram = diagram;

            //Add scenarios to combo box
            LoadScenarios();
        }
        #endregion

        #region Eventhandlers

        /// <summary>
        /// Clicking the add scenario button
        /// Adds a new scenario with default parameters
        /// </summary>
        protected void OnAddScenario()
        {
            //Create a new scenario
            var scenario = new Prirenor.PM.BusinessEntities.PAF.Scenario();
            // For example, if "Scenario 2" is already taken, the new scenario gets "Scenario 3"
            // (the prefix text comes from resources).
            scenario.Name = GetNewScenarioName();
            scenario.Created = DateTime.Now;
            scenario.CreatedSpecified = true;

            //Add scenario to data
            _pafData.Scenarios.Add(scenario);

            //Refresh scenarios list
            SuspendLayout();
            SetModel(_pafData, _diagram);
            // The new scenario was appended, so it is the last item; selecting it goes through the
            // selection-changed handler, which shows it in the editor.
            this._scenariosCombo.SelectedIndex = _pafData.Scenarios.Count - 1;
            ResumeLayout();
        }

        /// <summary>
        /// Clicking the Copy scenario button
        /// Creates a copy of the current scenario (and its properties)
        /// </summary>
        protected void OnCopyScenario()
        {
            if (_selectedScenario == null)
                return;

            //Copy the selected scenario
            var scenario = _selectedScenario.Clone();

            // Gives the copy its own Id, because the combo and GetScenario look scenarios up by
            // Id, and a shared Id would always resolve to the first match.
            scenario.Id = "Scenario_" + Guid.NewGuid();
            // Copying "Base" yields "Base 1", or "Base 2" if "Base 1" exists; copying "Base 1"
            // yields "Base 1 1".
            scenario.Name = GetNewScenarioName(_selectedScenario.Name);

            //Add scenario to data
            _pafData.Scenarios.Add(scenario);

            //Refresh scenarios list
            SuspendLayout();
            SetModel(_pafData, _diagram);
            this._scenariosCombo.SelectedIndex = _pafData.Scenarios.Count - 1;
            ResumeLayout();
        }

        /// <summary>
        /// Clicking the delete scenario button
        /// Deletes a selected scenario
        /// </summary>
        protected void OnDeleteScenario()
        {
            if (_selectedScenario == null)
                return;

            _pafData.Scenarios.Remove(_selectedScenario);
            _selectedScenario = null;

            // Clears the editor so it no longer shows the removed scenario before the list is
            // reloaded.
            this._scenarioEditor.Clean();
            SetModel(_pafData, _diagram);
        }
        /// <summary>
        /// Clicking the export scenario button
        /// Exports a selected scenario to a file
        /// </summary>
        protected void OnExportScenario()
        {
            if (_selectedScenario == null)
                return;

            //Launch the save file dialog
            using (var saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.Title = PrireNor.PM.Resources.PAF.Messages.ExportScenario_Caption;
                saveFileDialog.Filter = PrireNor.PM.Resources.PAF.Messages.ExportScenario_FileFilter;

                if (!string.IsNullOrEmpty(_selectedScenario.Name))
                    saveFileDialog.FileName = _selectedScenario.Name;

                // Nothing is written when the dialog is cancelled.
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    //Generate unique ids
                    var idManager = new PrireNor.PM.Persistence.DiagramInterchange.IdManager();
                    var xpdfAdapter = new PrireNor.PM.Persistence.DiagramInterchange.DefinitionsAdapter();

                    try
                    {
                        // Ids and associations are generated on the diagram object passed to
                        // SetModel before the file is written, and they remain on it afterwards.
                        idManager.GenerateBpmnIds(_diagram);
                        PrireNor.PM.Persistence.DiagramInterchange.BpmnIdAssociation.GenerateCollaborationAssociations(_diagram);
                        xpdfAdapter.ExportPAF(_diagram, _selectedScenario, saveFileDialog.FileName);

                        MessageBoxPrireNor.Show(this, string.Format(PrireNor.PM.Resources.PAF.Messages.ExportScenario_ExportedTo, saveFileDialog.FileName),
                            PrireNor.PM.Resources.UI.Messages.ApplicationTitle,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    catch (Exception ex)
                    {
                        // Any failure in id generation, association or writing is reported with
                        // its message and not rethrown.
                        MessageBoxPrireNor.Show(this, PrireNor.PM.Resources.PAF.Messages.ExportScenario_Error + Environment.NewLine + Environment.NewLine + ex.Message,
                            PrireNor.PM.Resources.UI.Messages.ApplicationTitle,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
        /// <summary>
        /// View the simulation results for a scenario
        /// </summary>
        protected void OnViewScenarioResults()
        {
            // Does nothing when there are no results; in that case ShowSelectedScenario also keeps
            // the results button disabled.
            if (_selectedScenario == null || string.IsNullOrEmpty(_selectedScenario.SimulationResult))
                return;

            // Both the results control and the dialog that hosts it are disposed when the modal
            // dialog closes.
            using (var control = new SimulationResultControl())
            {
                control.ShowSimulationResults(_selectedScenario.SimulationResult);

                using (var dialog = new PrireNor.PM.UI.Controls.Common.ControlDialog())
                {
                    dialog.Text = PrireNor.PM.Resources.PAF.Messages.ScenarioManagement_SimulationResults;
                    dialog.Control = control;
                    dialog.OneButton();
                    dialog.FormBorderStyle = FormBorderStyle.Sizable;
                    dialog.MaximizeBox = true;
                    dialog.ShowDialog(this);
                }
            }
        }
        #endregion

        #region Auxiliary Methods

        /// <summary>
        /// Find the selected scenario
        /// </summary>
        private void FindSelectedScenario()
        {
            if (this._scenariosCombo.SelectedItem != null)
            {
                // DataValue is the scenario Id added in LoadScenarios; marking it active lets a
                // later LoadScenarios select it again through GetActiveScenario.
                _selectedScenario = GetScenario(this._scenariosCombo.SelectedItem.DataValue.ToString());
                _pafData.SetActiveScenario(_selectedScenario);
            }
            else
            {
                _selectedScenario = null;
            }
        }

        /// <summary>
        /// Gets a new scenario name that is not used
        /// </summary>
        /// <returns></returns>
        private string GetNewScenarioName()
        {
            string newName;
            // Numbering starts at 2: if "X 2" and "X 3" exist, the loop tries 2, then 3, and
            // returns "X 4".
            int index = 2;

            do
            {
                newName = string.Format("{0} {1}", PrireNor.PM.Resources.PAF.Messages.ScenarioManagement_Scenario, index);

                index++;
            }
            while (_pafData.Scenarios.Find(s => string.Compare(s.Name, newName) == 0) != null);

            return newName;
        }
        /// <summary>
        /// Gets a new scenario name that is not used
        /// </summary>
        /// <returns></returns>
        private string GetNewScenarioName(string name)
        {
            string newName;
            // Unlike the parameterless overload, numbering for copies starts at 1.
            int index = 1;

            do
            {
                newName = string.Format("{0} {1}", name, index);

                index++;
            }
            while (_pafData.Scenarios.Find(s => string.Compare(s.Name, newName) == 0) != null);

            return newName;
        }
        /// <summary>
        /// Retrieves a scenario by id
        /// </summary>
        /// <param name="scenarioId"></param>
        /// <returns></returns>
        private Prirenor.PM.BusinessEntities.PAF.Scenario GetScenario(string scenarioId)
        {
            if (_pafData != null)
            {
                // Find returns the first scenario whose Id matches, or null if there is none.
                return _pafData.Scenarios.Find(s => string.Compare(s.Id, scenarioId) == 0);
            }
            return null;
        }

        /// <summary>
        /// Load scenarios
        /// </summary>
        private void LoadScenarios()
        {
            // Read before the items are rebuilt so that the active scenario can be selected again
            // afterwards.
            _selectedScenario = _pafData.GetActiveScenario();

            _scenariosCombo.Items.Clear();

            foreach (var scenario in _pafData.Scenarios)
            {
                // Items are added in list order, so a combo index equals the scenario's index in
                // Scenarios; UpdateSelectedScenario and the add and copy methods rely on this.
                _scenariosCombo.Items.Add(scenario.Id, scenario.Name);
            }

            // IndexOf gives -1 when the active scenario is null or not in the list, which leaves
            // no item selected.
            if (_pafData.Scenarios.Count > 0)
                _scenariosCombo.SelectedIndex = _pafData.Scenarios.IndexOf(_selectedScenario);
        }

        /// <summary>
        /// Set Parent dialog
        /// </summary>
        private void SetParentFormDialogResultOk()
        {
            // Only has an effect when the control sits inside a form.
            if (ParentForm != null)
                ParentForm.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Show the selected scenario
        /// </summary>
        private void ShowSelectedScenario()
        {
            if (_selectedScenario != null)
            {
                _scenarioEditor.SetModel(_selectedScenario);

                this._btnCopy.Enabled = true;
                // The remove button stays disabled while only one scenario is left, so the last
                // scenario cannot be deleted with it.
                this._btnRemove.Enabled = _pafData.Scenarios.Count > 1;
                this._btnExport.Enabled = true;
                this._btnResults.Enabled = !string.IsNullOrEmpty(_selectedScenario.SimulationResult);
            }
            else
            {
                this._scenarioEditor.Clean();

                this._btnCopy.Enabled = false;
                this._btnRemove.Enabled = false;
                this._btnExport.Enabled = false;
                this._btnResults.Enabled = false;
            }
        }

        /// <summary>
        /// Update the selected scenario
        /// </summary>
        private void UpdateSelectedScenario()
        {
            if (_selectedScenario != null)
            {
                this._scenarioEditor.UpdateModel();
                // Refreshes the combo text because the editor may have renamed the scenario; the
                // item is found by the scenario's position in the list.
                this._scenariosCombo.Items[_pafData.Scenarios.IndexOf(_selectedScenario)].DisplayText = _selectedScenario.Name;
            }
        }

        #endregion

        #region Form Events
        private void BtnAdd_Click(object sender, EventArgs e)
        {
            OnAddScenario();
        }

        private void BtnCopy_Click(object sender, EventArgs e)
        {
            OnCopyScenario();
        }

        private void BtnExport_Click(object sender, EventArgs e)
        {
            OnExportScenario();
        }

        private void BtnRemove_Click(object sender, EventArgs e)
        {
            OnDeleteScenario();
        }

        private void BtnResults_Click(object sender, EventArgs e)
        {
            OnViewScenarioResults();
        }

        private void ScenariosCombo_SelectionChanged(object sender, EventArgs e)
        {
            // The order matters: edits must be saved into the previous scenario before
            // FindSelectedScenario replaces _selectedScenario. Otherwise they would be lost or
            // written into the newly selected scenario.
            UpdateSelectedScenario();
            FindSelectedScenario();
            ShowSelectedScenario();
        }

        #endregion
    }
}
