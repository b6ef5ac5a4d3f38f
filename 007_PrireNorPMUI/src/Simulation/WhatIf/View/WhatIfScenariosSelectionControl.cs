/*
 * A WinForms user control that shows the scenarios of a diagram's BPSim data as a checklist and
 * hands back the ones the user checked. The constructor keeps the diagram, builds the designer
 * layout, replaces the label caption with a resource string, then fills a checklist docked in the
 * panel. Validate shows a warning and returns false when nothing is checked, and CanCancel returns
 * true unconditionally.
 */
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Controls.Common.PresentationModel;
using PResources = PrireNor.PM.Resources;

namespace PrireNor.PM.UI.Simulation.WhatIf.View
{
    public class WhatIfScenariosSelectionControl : System.Windows.Forms.UserControl, IValidable
    {
        #region Fields

        private SelectionCheckList<IdNameItem> _scenariosList;
        private Collaboration _diagram;

        private System.ComponentModel.IContainer components = null;
        private DevComponents.DotNetBar.PanelEx escenariosListPanel;
        private DevComponents.DotNetBar.LabelX textLabel;

        #endregion

        #region Properties

        /// <summary>
        /// Returns the checklist's CheckedItems as is, so it reflects the current check state.
        /// </summary>
        public System.Collections.Generic.List<IdNameItem> SelectedScenarios
        {
            get { return _scenariosList.CheckedItems; }
        }

        #endregion


        #region Constructor

        public WhatIfScenariosSelectionControl(Collaboration diagram)
        {
            _diagram = diagram;
            // Must run before the next two lines, because it creates textLabel and
            // escenariosListPanel, which they use.
            InitializeComponent();
            this.textLabel.Text = PResources.Simulation.CaptionStrings.WhatIfAnalysis_SelectScenarios;
            InitializeScenariosListControl();
        }

        #endregion

        #region Other Methods

        /// <summary>
        /// Initializes the scenarios list control.
        /// </summary>
        private void InitializeScenariosListControl()
        {
            // Layout is suspended on both the control and the panel while the checklist is added,
            // then resumed in reverse order.
            this.SuspendLayout();
            this.escenariosListPanel.SuspendLayout();

            this._scenariosList = new SelectionCheckList<IdNameItem>();
            this._scenariosList.Name = "ScenariosList";
            this._scenariosList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._scenariosList.TextMember = "Name";
            // Each scenario is projected to a new IdNameItem holding only its Id and Name, and
            // TextMember "Name" makes the list show that Name.
            this._scenariosList.Items = _diagram.BPSimData.Scenarios.ConvertAll(s => new IdNameItem { Id = s.Id, Name = s.Name });

            this.escenariosListPanel.Controls.Add(this._scenariosList);
            this.escenariosListPanel.ResumeLayout();
            this.ResumeLayout();
        }

        #endregion 

        #region IValidable Methods

        public bool Validate()
        {
            // A null list and an empty list both count as no selection, so zero checked items
            // triggers the warning and returns false.
            if (_scenariosList.CheckedItems == null || _scenariosList.CheckedItems.Count < 1)
            {
                MessageBoxPrireNor.Show(PResources.Simulation.CaptionStrings.WhatIfAnalysis_SelectScenariosWarning,
                    PResources.UI.Messages.ApplicationTitle,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        public bool CanCancel()
        {
            return true;
        }

        #endregion

        #region Component Designer generated code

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
            this.escenariosListPanel = new DevComponents.DotNetBar.PanelEx();
            this.textLabel = new DevComponents.DotNetBar.LabelX();
            this.SuspendLayout();
            // 
            // escenariosListPanel
            // 
            this.escenariosListPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.escenariosListPanel.CanvasColor = System.Drawing.SystemColors.Control;
            this.escenariosListPanel.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.escenariosListPanel.Location = new System.Drawing.Point(3, 27);
            this.escenariosListPanel.Name = "escenariosListPanel";
            this.escenariosListPanel.Size = new System.Drawing.Size(361, 290);
            this.escenariosListPanel.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.escenariosListPanel.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.escenariosListPanel.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.escenariosListPanel.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.escenariosListPanel.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.escenariosListPanel.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.escenariosListPanel.Style.GradientAngle = 90;
            this.escenariosListPanel.TabIndex = 1;
            // 
            // textLabel
            // 
            this.textLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.textLabel.Location = new System.Drawing.Point(6, 3);
            this.textLabel.Name = "textLabel";
            this.textLabel.Size = new System.Drawing.Size(358, 23);
            this.textLabel.TabIndex = 2;
            this.textLabel.Text = "Select the Scenarios:";
            // 
            // WhatIfScenariosSelectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textLabel);
            this.Controls.Add(this.escenariosListPanel);
            this.Name = "WhatIfScenariosSelectionControl";
            this.Size = new System.Drawing.Size(367, 320);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
