namespace PrireNor.PM.UI.Controls.Property.PAF
{
    partial class ScenarioManagementControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScenarioManagementControl));
            this._panMain = new DevComponents.DotNetBar.PanelEx();
            this._btnCopy = new DevComponents.DotNetBar.ButtonX();
            this._panScenario = new DevComponents.DotNetBar.Controls.GroupPanel();
            this._scenarioEditor = new PrireNor.PM.UI.Controls.Property.PAF.ScenarioParametersControl();
            this._btnAdd = new DevComponents.DotNetBar.ButtonX();
            this._btnRemove = new DevComponents.DotNetBar.ButtonX();
            this._btnResults = new DevComponents.DotNetBar.ButtonX();
            this._btnExport = new DevComponents.DotNetBar.ButtonX();
            this._scenariosCombo = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this._labScenario = new DevComponents.DotNetBar.LabelX();
            this._panMain.SuspendLayout();
            this._panScenario.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._scenariosCombo)).BeginInit();
            this.SuspendLayout();
            // 
            // _panMain
            // 
            resources.ApplyResources(this._panMain, "_panMain");
            this._panMain.CanvasColor = System.Drawing.SystemColors.Control;
            this._panMain.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this._panMain.Controls.Add(this._btnCopy);
            this._panMain.Controls.Add(this._panScenario);
            this._panMain.Controls.Add(this._btnAdd);
            this._panMain.Controls.Add(this._btnRemove);
            this._panMain.Controls.Add(this._btnResults);
            this._panMain.Controls.Add(this._btnExport);
            this._panMain.Controls.Add(this._scenariosCombo);
            this._panMain.Controls.Add(this._labScenario);
            this._panMain.Name = "_panMain";
            this._panMain.Style.Alignment = System.Drawing.StringAlignment.Center;
            this._panMain.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this._panMain.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this._panMain.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this._panMain.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this._panMain.Style.GradientAngle = 90;
            // 
            // _panScenario
            // 
            resources.ApplyResources(this._panScenario, "_panScenario");
            // 
            // 
            // 
            this._panScenario.CanvasColor = System.Drawing.SystemColors.Control;
            this._panScenario.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this._panScenario.Controls.Add(this._scenarioEditor);
            this._panScenario.Name = "_panScenario";
            // 
            // 
            // 
            this._panScenario.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this._panScenario.Style.BackColorGradientAngle = 90;
            this._panScenario.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this._panScenario.Style.BorderBottomWidth = 1;
            this._panScenario.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this._panScenario.Style.BorderLeftWidth = 1;
            this._panScenario.Style.BorderRightWidth = 1;
            this._panScenario.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this._panScenario.Style.BorderTopWidth = 1;
            this._panScenario.Style.Class = "";
            this._panScenario.Style.CornerDiameter = 4;
            this._panScenario.Style.CornerType = DevComponents.DotNetBar.eCornerType.Diagonal;
            this._panScenario.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this._panScenario.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this._panScenario.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            // 
            // _panScenario.StyleMouseDown
            // 
            this._panScenario.StyleMouseDown.Class = "";
            this._panScenario.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // _panScenario.StyleMouseOver
            // 
            this._panScenario.StyleMouseOver.Class = "";
            this._panScenario.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // _scenarioEditor
            // 
            resources.ApplyResources(this._scenarioEditor, "_scenarioEditor");
            this._scenarioEditor.MinimumSize = new System.Drawing.Size(0, 307);
            this._scenarioEditor.Name = "_scenarioEditor";
            // 
            // _scenariosCombo
            // 
            resources.ApplyResources(this._scenariosCombo, "_scenariosCombo");
            this._scenariosCombo.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this._scenariosCombo.Name = "_scenariosCombo";
            this._scenariosCombo.SelectionChanged += new System.EventHandler(this.ScenariosCombo_SelectionChanged);
            // 
            // _labScenario
            // 
            resources.ApplyResources(this._labScenario, "_labScenario");
            // 
            // 
            // 
            this._labScenario.BackgroundStyle.Class = "";
            this._labScenario.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this._labScenario.Name = "_labScenario";
            this._labScenario.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // _btnCopy
            // 
            resources.ApplyResources(this._btnCopy, "_btnCopy");
            this._btnCopy.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this._btnCopy.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this._btnCopy.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.ScenarioCopy16;
            this._btnCopy.Name = "_btnCopy";
            this._btnCopy.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this._btnCopy.Click += new System.EventHandler(this.BtnCopy_Click);
            // 
            // _btnAdd
            // 
            resources.ApplyResources(this._btnAdd, "_btnAdd");
            this._btnAdd.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this._btnAdd.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this._btnAdd.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.ScenarioAdd16;
            this._btnAdd.Name = "_btnAdd";
            this._btnAdd.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this._btnAdd.Click += new System.EventHandler(this.BtnAdd_Click);
            // 
            // _btnRemove
            // 
            resources.ApplyResources(this._btnRemove, "_btnRemove");
            this._btnRemove.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this._btnRemove.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this._btnRemove.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.ScenarioDelete16;
            this._btnRemove.Name = "_btnRemove";
            this._btnRemove.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this._btnRemove.Click += new System.EventHandler(this.BtnRemove_Click);
            // 
            // _btnResults
            // 
            resources.ApplyResources(this._btnResults, "_btnResults");
            this._btnResults.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this._btnResults.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this._btnResults.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.ScenarioResults16;
            this._btnResults.Name = "_btnResults";
            this._btnResults.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this._btnResults.Click += new System.EventHandler(this.BtnResults_Click);
            // 
            // _btnExport
            // 
            resources.ApplyResources(this._btnExport, "_btnExport");
            this._btnExport.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this._btnExport.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this._btnExport.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.ScenatioExport16;
            this._btnExport.Name = "_btnExport";
            this._btnExport.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this._btnExport.Click += new System.EventHandler(this.BtnExport_Click);
            // 
            // ScenarioManagementControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._panMain);
            this.Name = "ScenarioManagementControl";
            this._panMain.ResumeLayout(false);
            this._panMain.PerformLayout();
            this._panScenario.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._scenariosCombo)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region Properties

        private DevComponents.DotNetBar.PanelEx _panMain;
        private ScenarioParametersControl _scenarioEditor;
        private DevComponents.DotNetBar.LabelX _labScenario;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor _scenariosCombo;
        private DevComponents.DotNetBar.ButtonX _btnRemove;
        private DevComponents.DotNetBar.ButtonX _btnResults;
        private DevComponents.DotNetBar.ButtonX _btnExport;
        private DevComponents.DotNetBar.ButtonX _btnAdd;
        private DevComponents.DotNetBar.Controls.GroupPanel _panScenario;
        private DevComponents.DotNetBar.ButtonX _btnCopy;        
        #endregion


    }
}
