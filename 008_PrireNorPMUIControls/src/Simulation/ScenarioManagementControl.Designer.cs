using ServiceLocator = Prirenor.Injection.ServiceLocator;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PrireNor.PM.UI.Controls.Common;
using System.ComponentModel;
using DevComponents.DotNetBar;
using PrireNor.PM.Resources.Simulation;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.Persistence.DiagramInterchange;
using PrireNor.PM.BusinessLogic.Util;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.BusinessLogic.Util.BPSim;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Interfaces.Simulation;
using PrireNor.PM.Resources;

namespace PrireNor.PM.UI.Controls.Simulation
{
    public class ScenarioManagementControl : UserControl
    {
        #region Fields
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx _panMain;
        private ScenarioParametersControl _scenarioEditor;
        private DevComponents.DotNetBar.ButtonX _btnResults;
        private DevComponents.DotNetBar.ItemPanel _scenariosPanel;
        private System.Windows.Forms.ContextMenuStrip _scenarioContextMenu;
        private System.Windows.Forms.LinkLabel _lnkDeleteScenario;
        private System.Windows.Forms.ToolStripMenuItem _tsmExportScenario;
        private DevComponents.DotNetBar.ButtonX _btnNewScenario;
        private DevComponents.DotNetBar.ButtonItem _btnBasedOnCurrent;
        private DevComponents.DotNetBar.ButtonItem _btnBlankScenario;
        private DiagramModel _diagramModel;
        private PrireNor.PM.BusinessEntities.BPMN20.Collaboration _diagram;
        private BPSimData _bpsimData;
        private Scenario _selectedScenario;
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScenarioManagementControl));
            this._panMain = new DevComponents.DotNetBar.PanelEx();
            this._btnNewScenario = new DevComponents.DotNetBar.ButtonX();
            this._btnBasedOnCurrent = new DevComponents.DotNetBar.ButtonItem();
            this._btnBlankScenario = new DevComponents.DotNetBar.ButtonItem();
            this._lnkDeleteScenario = new System.Windows.Forms.LinkLabel();
            this._scenariosPanel = new DevComponents.DotNetBar.ItemPanel();
            this._scenarioEditor = new PrireNor.PM.UI.Controls.Simulation.ScenarioParametersControl();
            this._btnResults = new DevComponents.DotNetBar.ButtonX();
            this._scenarioContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._tsmExportScenario = new System.Windows.Forms.ToolStripMenuItem();
            this._panMain.SuspendLayout();
            this._scenarioContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // _panMain
            // 
            this._panMain.CanvasColor = System.Drawing.SystemColors.Control;
            this._panMain.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this._panMain.Controls.Add(this._btnNewScenario);
            this._panMain.Controls.Add(this._lnkDeleteScenario);
            this._panMain.Controls.Add(this._scenariosPanel);
            this._panMain.Controls.Add(this._scenarioEditor);
            this._panMain.Controls.Add(this._btnResults);
            resources.ApplyResources(this._panMain, "_panMain");
            this._panMain.Name = "_panMain";
            this._panMain.Style.Alignment = System.Drawing.StringAlignment.Center;
            this._panMain.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this._panMain.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this._panMain.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this._panMain.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this._panMain.Style.GradientAngle = 90;
            // 
            // _btnNewScenario
            // 
            this._btnNewScenario.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this._btnNewScenario.AutoExpandOnClick = true;
            this._btnNewScenario.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this._btnNewScenario.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.ScenarioAdd16;
            resources.ApplyResources(this._btnNewScenario, "_btnNewScenario");
            this._btnNewScenario.Name = "_btnNewScenario";
            this._btnNewScenario.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this._btnNewScenario.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this._btnBasedOnCurrent,
            this._btnBlankScenario});
            // 
            // _btnBasedOnCurrent
            // 
            this._btnBasedOnCurrent.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.ScenarioCopy16;
            this._btnBasedOnCurrent.Name = "_btnBasedOnCurrent";
            resources.ApplyResources(this._btnBasedOnCurrent, "_btnBasedOnCurrent");
            this._btnBasedOnCurrent.Click += new System.EventHandler(this.OnBasedOnCurrentScenarioClicked);
            // 
            // _btnBlankScenario
            // 
            this._btnBlankScenario.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.ScenarioBlank16;
            this._btnBlankScenario.Name = "_btnBlankScenario";
            resources.ApplyResources(this._btnBlankScenario, "_btnBlankScenario");
            this._btnBlankScenario.Click += new System.EventHandler(this.OnBlankScenarioClicked);
            // 
            // _lnkDeleteScenario
            // 
            resources.ApplyResources(this._lnkDeleteScenario, "_lnkDeleteScenario");
            this._lnkDeleteScenario.Name = "_lnkDeleteScenario";
            this._lnkDeleteScenario.TabStop = true;
            this._lnkDeleteScenario.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkDeleteScenarioClicked);
            // 
            // _scenariosPanel
            // 
            resources.ApplyResources(this._scenariosPanel, "_scenariosPanel");
            this._scenariosPanel.BackgroundStyle.Class = "ItemPanel";
            this._scenariosPanel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this._scenariosPanel.ContainerControlProcessDialogKey = true;
            this._scenariosPanel.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this._scenariosPanel.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this._scenariosPanel.Name = "_scenariosPanel";
            // 
            // _scenarioEditor
            // 
            resources.ApplyResources(this._scenarioEditor, "_scenarioEditor");
            this._scenarioEditor.MinimumSize = new System.Drawing.Size(0, 307);
            this._scenarioEditor.Name = "_scenarioEditor";
            // 
            // _btnResults
            // 
            this._btnResults.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this._btnResults.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this._btnResults.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.ScenarioResults16;
            resources.ApplyResources(this._btnResults, "_btnResults");
            this._btnResults.Name = "_btnResults";
            this._btnResults.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this._btnResults.Click += new System.EventHandler(this.BtnResults_Click);
            // 
            // _scenarioContextMenu
            // 
            this._scenarioContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tsmExportScenario});
            this._scenarioContextMenu.Name = "scenarioContextMenu";
            resources.ApplyResources(this._scenarioContextMenu, "_scenarioContextMenu");
            this._scenarioContextMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.OnScenarioContextMenuItemClicked);
            // 
            // _tsmExportScenario
            // 
            this._tsmExportScenario.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.ScenatioExport16;
            this._tsmExportScenario.Name = "_tsmExportScenario";
            resources.ApplyResources(this._tsmExportScenario, "_tsmExportScenario");
            // 
            // ScenarioManagementControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._panMain);
            this.Name = "ScenarioManagementControl";
            this._panMain.ResumeLayout(false);
            this._panMain.PerformLayout();
            this._scenarioContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #region Constructor
        public ScenarioManagementControl()
        {
            InitializeComponent();
        }
        #endregion
        #region Public methods
        public void ApplyChanges()
        {
            _selectedScenario = _scenarioEditor.GetModel();
            _bpsimData.SetActiveScenario(_selectedScenario);
        }
        public void SetModel(DiagramModel diagramModel, PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram, BPSimData bpsimData)
        {
            _diagramModel = diagramModel;
            _diagram = diagram;
            _bpsimData = bpsimData;

            _selectedScenario = _bpsimData.GetActiveScenario();
            _scenarioEditor.SetModel(_selectedScenario);
            CreateScenariosButtons();
            CheckSelectedScenario();

            _lnkDeleteScenario.Enabled = (_bpsimData.Scenarios.Count != 1);
        }
        #endregion
        #region Protected methods
        protected void OnAddScenario()
        {
            _scenarioEditor.GetModel();
            var newScenario = new Scenario()
            {
                Name = GetNewScenarioName(),
                Created = DateTime.Now,
                CreatedSpecified = true
            };
            _bpsimData.Scenarios.Add(newScenario);
            _bpsimData.SetActiveScenario(newScenario);

            _selectedScenario = _bpsimData.GetActiveScenario();
            _scenarioEditor.SetModel(_selectedScenario);
        }

        protected void OnCopyScenario()
        {
            if (_selectedScenario == null)
            {
                return;
            }

            _selectedScenario = _scenarioEditor.GetModel();
          
            var newScenario = ServiceLocator.GlobalLazyComponentForLegacyCode<ISimulationUtilFacade>.Service.CloneScenario(_selectedScenario, _bpsimData);
            _bpsimData.Scenarios.Add(newScenario);
            _bpsimData.SetActiveScenario(newScenario);

            _selectedScenario = _bpsimData.GetActiveScenario();
            _scenarioEditor.SetModel(_selectedScenario);
        }

        protected void OnDeleteScenario()
        {
            if (_selectedScenario == null)
            {
                return;
            }

            _bpsimData.Scenarios.Remove(_selectedScenario);

            _bpsimData.SetActiveScenario(_bpsimData.Scenarios[0]);
            _selectedScenario = _bpsimData.Scenarios[0];
            _scenarioEditor.SetModel(_selectedScenario);
        }

        protected void OnExportScenario()
        {
            if (_selectedScenario == null)
            {
                return;
            }

            using (var dlgSave = new SaveFileDialog())
            {
                dlgSave.Title = Messages.ExportScenario_Caption;
                dlgSave.Filter = Messages.ExportScenario_FileFilter;

                if (!String.IsNullOrEmpty(_selectedScenario.Name))
                {
                    dlgSave.FileName = _selectedScenario.Name;
                }

                if (dlgSave.ShowDialog() == DialogResult.OK)
                {
                    var idManager = new IdManager();
                    try
                    {
                        idManager.GenerateBpmnIds(_diagram);
                        PrireNor.PM.BusinessLogic.Simulation.BpmnIdAssociation.GenerateCollaborationAssociations(_diagram);

                        ServiceLocator.GlobalLazyComponentForLegacyCode<IDefinitionsAdapter>.Service.ExportPAF(_diagramModel, _diagram, _selectedScenario, dlgSave.FileName);

                        MessageBoxPrireNor.Show(this, string.Format(Messages.ExportScenario_ExportedTo, dlgSave.FileName), Resources.UI.Messages.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    catch (Exception ex)
                    {
                        MessageBoxPrireNor.Show(this, Messages.ExportScenario_Error + Environment.NewLine + Environment.NewLine + ex.Message, Resources.UI.Messages.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        protected void OnViewScenarioResults()
        {
            if (_selectedScenario != null && !String.IsNullOrEmpty(_selectedScenario.SimulationResult))
            {
            }
        }

        #endregion
        #region Privated methods
        private string GetNewScenarioName()
        {
            string newName = null;
            int inc = 2;
            do
            {
                newName = string.Format("{0} {1}", Messages.ScenarioManagement_Scenario, inc);
                inc++;
            }
            while (_bpsimData.Scenarios.Find(scenario => (string.Compare(scenario.Name, newName) == 0)) != null);
            return newName;
        }

        private void CreateScenariosButtons()
        {
            _scenariosPanel.Items.Clear();
            foreach (var scenario in _bpsimData.Scenarios)
            {
                var buttonItem = new ButtonItem(scenario.Id, scenario.Name);
                buttonItem.ButtonStyle = eButtonStyle.ImageAndText;
                buttonItem.Image = Properties.Resources.Scenario16;
                buttonItem.ImagePosition = eImagePosition.Left;
                buttonItem.AutoCheckOnClick = true;
                buttonItem.MouseUp += new MouseEventHandler(OnScenarioMouseUp);
                buttonItem.Click += new EventHandler(OnScenarioClicked);
                _scenariosPanel.Items.Add(buttonItem);
            }
            _scenariosPanel.Refresh();
        }

        private void CheckSelectedScenario()
        {
            foreach (ButtonItem scenarioButton in _scenariosPanel.Items)
            {
                // Happens when simulation is starded up
                if (_bpsimData.Scenarios.Count > 0)
                {
                    scenarioButton.Checked = _selectedScenario.Id.CompareTo(scenarioButton.Name) == 0;
                }
            }
        }

        #endregion
        #region Controls events

        /// <summary>
        /// Handles the Click event of the _btnResults control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void BtnResults_Click(object sender, EventArgs e)
        {
            OnViewScenarioResults();
        }

        /// <summary>
        /// Handles the ItemClicked event of the _scenarioContextMenu control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.ToolStripItemClickedEventArgs"/> instance containing the event data.</param>
        private void OnScenarioContextMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            OnExportScenario();
        }

        private void OnScenarioMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                var buttonClicked = sender as ButtonItem;
                if (buttonClicked == null)
                {
                    return;
                }

                _selectedScenario = _scenarioEditor.GetModel();                
                _selectedScenario = _bpsimData.Scenarios.Find(scenario => (scenario.Id.CompareTo(buttonClicked.Name) == 0));               
                _bpsimData.SetActiveScenario(_selectedScenario);                
                _scenarioEditor.SetModel(_selectedScenario);                
                CreateScenariosButtons();
                CheckSelectedScenario();
                _scenarioContextMenu.Show(_scenariosPanel, e.X, e.Y);
            }
            return;
        }
            
        private void OnScenarioClicked(object sender, EventArgs e)
        {
            var buttonClicked = sender as ButtonItem;
            if (buttonClicked == null)
            {
                return;
            }
            if (!buttonClicked.Checked)
            {
                buttonClicked.Checked = true;
                return;
            }

            _selectedScenario = _scenarioEditor.GetModel();
            _selectedScenario = _bpsimData.Scenarios.Find(scenario => (scenario.Id.CompareTo(buttonClicked.Name) == 0));
            _bpsimData.SetActiveScenario(_selectedScenario);
            _scenarioEditor.SetModel(_selectedScenario);
            CreateScenariosButtons();
            CheckSelectedScenario();
        }

        private void OnLinkDeleteScenarioClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (MessageBoxPrireNor.Show(this,
                string.Format(Messages.ScenarioManagement_DeleteScenario, _selectedScenario.Name),
                Messages.ScenarioManagement_Caption,
                MessageBoxButtons.OKCancel,
                MessageBoxIcon.Warning) == DialogResult.Cancel)
            {
                return;
            }

            OnDeleteScenario();
            CreateScenariosButtons();
            CheckSelectedScenario();
            _lnkDeleteScenario.Enabled = (_bpsimData.Scenarios.Count != 1);
        }

        private void OnBasedOnCurrentScenarioClicked(object sender, EventArgs e)
        {
            OnCopyScenario();
            CreateScenariosButtons();
            CheckSelectedScenario();
            _lnkDeleteScenario.Enabled = (_bpsimData.Scenarios.Count != 1);
        }

        private void OnBlankScenarioClicked(object sender, EventArgs e)
        {
            OnAddScenario();
            CreateScenariosButtons();
            CheckSelectedScenario();
            _lnkDeleteScenario.Enabled = (_bpsimData.Scenarios.Count != 1);
        }
        #endregion
    }
}
