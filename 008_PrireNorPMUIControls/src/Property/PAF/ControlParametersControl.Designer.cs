namespace PrireNor.PM.UI.Controls.Property.PAF
{
    public partial class ControlParametersControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlParametersControl));
            this._panMain = new DevComponents.DotNetBar.PanelEx();
            this._probabilityEditor = new GenericParameterControl();
            this._panMaxTrigger = new DevComponents.DotNetBar.PanelEx();
            this._maxTriggerEditor = new NumericParameterControl();
            this._labMaxTriger = new DevComponents.DotNetBar.LabelX();
            this._panInterTrigger = new DevComponents.DotNetBar.PanelEx();
            this._interTriggerDuration = new DurationParametersControl();
            this._labInterTrigger = new DevComponents.DotNetBar.LabelX();
            ((System.Windows.Forms.Control)(this._panMain)).SuspendLayout();
            ((System.Windows.Forms.Control)(this._panMaxTrigger)).SuspendLayout();
            ((System.Windows.Forms.Control)(this._panInterTrigger)).SuspendLayout();
            this.SuspendLayout();
            // 
            // _panMain
            // 
            this._panMain.CanvasColor = System.Drawing.SystemColors.Control;
            this._panMain.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            ((System.Windows.Forms.Control)(this._panMain)).Controls.Add((System.Windows.Forms.Control)(this._probabilityEditor));
            ((System.Windows.Forms.Control)(this._panMain)).Controls.Add((System.Windows.Forms.Control)(this._panMaxTrigger));
            ((System.Windows.Forms.Control)(this._panMain)).Controls.Add((System.Windows.Forms.Control)(this._panInterTrigger));
            resources.ApplyResources(this._panMain, "_panMain");
            ((System.Windows.Forms.Control)(this._panMain)).Name = "_panMain";
            this._panMain.Style.Alignment = System.Drawing.StringAlignment.Center;
            this._panMain.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this._panMain.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this._panMain.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this._panMain.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this._panMain.Style.GradientAngle = 90;
            // 
            // _probabilityEditor
            // 
            resources.ApplyResources(this._probabilityEditor, "_probabilityEditor");
            ((System.Windows.Forms.Control)(this._probabilityEditor)).Name = "_probabilityEditor";
            this._probabilityEditor.SizeChanged += new System.EventHandler(_probabilityEditor_SizeChanged);
            // 
            // _panMaxTrigger
            // 
            this._panMaxTrigger.CanvasColor = System.Drawing.SystemColors.Control;
            this._panMaxTrigger.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            ((System.Windows.Forms.Control)(this._panMaxTrigger)).Controls.Add((System.Windows.Forms.Control)(this._maxTriggerEditor));
            ((System.Windows.Forms.Control)(this._panMaxTrigger)).Controls.Add((System.Windows.Forms.Control)(this._labMaxTriger));
            resources.ApplyResources(this._panMaxTrigger, "_panMaxTrigger");
            ((System.Windows.Forms.Control)(this._panMaxTrigger)).MinimumSize = new System.Drawing.Size(0, 35);
            ((System.Windows.Forms.Control)(this._panMaxTrigger)).Name = "_panMaxTrigger";
            this._panMaxTrigger.Style.Alignment = System.Drawing.StringAlignment.Center;
            this._panMaxTrigger.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this._panMaxTrigger.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this._panMaxTrigger.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this._panMaxTrigger.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this._panMaxTrigger.Style.GradientAngle = 90;
            // 
            // _maxTriggerEditor
            // 
            resources.ApplyResources(this._maxTriggerEditor, "_maxTriggerEditor");
            ((System.Windows.Forms.Control)(this._maxTriggerEditor)).Name = "_maxTriggerEditor";
            // 
            // _labMaxTriger
            // 
            this._labMaxTriger.BackgroundStyle.Class = "";
            this._labMaxTriger.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this._labMaxTriger, "_labMaxTriger");
            ((System.Windows.Forms.Control)(this._labMaxTriger)).Name = "_labMaxTriger";
            this._labMaxTriger.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // _panInterTrigger
            // 
            this._panInterTrigger.CanvasColor = System.Drawing.SystemColors.Control;
            this._panInterTrigger.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            ((System.Windows.Forms.Control)(this._panInterTrigger)).Controls.Add((System.Windows.Forms.Control)(this._interTriggerDuration));
            ((System.Windows.Forms.Control)(this._panInterTrigger)).Controls.Add((System.Windows.Forms.Control)(this._labInterTrigger));
            resources.ApplyResources(this._panInterTrigger, "_panInterTrigger");
            ((System.Windows.Forms.Control)(this._panInterTrigger)).MinimumSize = new System.Drawing.Size(0, 32);
            ((System.Windows.Forms.Control)(this._panInterTrigger)).Name = "_panInterTrigger";
            this._panInterTrigger.Style.Alignment = System.Drawing.StringAlignment.Center;
            this._panInterTrigger.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this._panInterTrigger.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this._panInterTrigger.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this._panInterTrigger.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this._panInterTrigger.Style.GradientAngle = 90;
            // 
            // _interTriggerDuration
            // 
            this._interTriggerDuration.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this._interTriggerDuration, "_interTriggerDuration");
            ((System.Windows.Forms.Control)(this._interTriggerDuration)).Name = "_interTriggerDuration";
            // 
            // _labInterTrigger
            // 
            this._labInterTrigger.BackgroundStyle.Class = "";
            this._labInterTrigger.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this._labInterTrigger, "_labInterTrigger");
            ((System.Windows.Forms.Control)(this._labInterTrigger)).Name = "_labInterTrigger";
            this._labInterTrigger.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // ControlParametersControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add((System.Windows.Forms.Control)(this._panMain));
            this.Name = "ControlParametersControl";
            ((System.Windows.Forms.Control)(this._panMain)).ResumeLayout(false);
            ((System.Windows.Forms.Control)(this._panMaxTrigger)).ResumeLayout(false);
            ((System.Windows.Forms.Control)(this._panInterTrigger)).ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx _panMain;
        private DevComponents.DotNetBar.PanelEx _panInterTrigger;
        private DevComponents.DotNetBar.LabelX _labInterTrigger;
        private DevComponents.DotNetBar.PanelEx _panMaxTrigger;
        private DevComponents.DotNetBar.LabelX _labMaxTriger;
        private DurationParametersControl _interTriggerDuration;
        private GenericParameterControl _probabilityEditor;
        private NumericParameterControl _maxTriggerEditor;
    }
}
