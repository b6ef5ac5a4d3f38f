namespace PrireNor.PM.UI.Controls.CustomProperties
{
    partial class CustomPropertyEditor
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomPropertyEditor));
            this.uceType = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.ultraLabel3 = new DevComponents.DotNetBar.LabelX();
            this.uteDescription = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.ulDescription = new DevComponents.DotNetBar.LabelX();
            this.uteName = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.ulName = new DevComponents.DotNetBar.LabelX();
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.panelExLabel = new DevComponents.DotNetBar.PanelEx();
            this.panelControl = new DevComponents.DotNetBar.PanelEx();
            this.panelDocumentation = new DevComponents.DotNetBar.PanelEx();
            ((System.ComponentModel.ISupportInitialize)(this.uceType)).BeginInit();
            this.panelEx.SuspendLayout();
            this.SuspendLayout();
            // 
            // uceType
            // 
            resources.ApplyResources(this.uceType, "uceType");
            this.uceType.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.uceType.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this.uceType.MaxDropDownItems = 12;
            this.uceType.Name = "uceType";
            this.uceType.SelectionChanged += new System.EventHandler(this.uceType_SelectionChanged);
            // 
            // ultraLabel3
            // 
            resources.ApplyResources(this.ultraLabel3, "ultraLabel3");
            this.ultraLabel3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ultraLabel3.Name = "ultraLabel3";
            this.ultraLabel3.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // uteDescription
            // 
            this.uteDescription.AcceptsReturn = true;
            resources.ApplyResources(this.uteDescription, "uteDescription");
            this.uteDescription.Border.Class = "TextBoxBorder";
            this.uteDescription.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.uteDescription.Name = "uteDescription";
            // 
            // ulDescription
            // 
            this.ulDescription.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.ulDescription, "ulDescription");
            this.ulDescription.Name = "ulDescription";
            this.ulDescription.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // uteName
            // 
            resources.ApplyResources(this.uteName, "uteName");
            this.uteName.Border.Class = "TextBoxBorder";
            this.uteName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.uteName.Name = "uteName";
            // 
            // ulName
            // 
            this.ulName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.ulName, "ulName");
            this.ulName.Name = "ulName";
            this.ulName.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // panelEx
            // 
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.panelExLabel);
            this.panelEx.Controls.Add(this.panelControl);
            this.panelEx.Controls.Add(this.panelDocumentation);
            this.panelEx.Controls.Add(this.uceType);
            this.panelEx.Controls.Add(this.uteDescription);
            this.panelEx.Controls.Add(this.ulDescription);
            this.panelEx.Controls.Add(this.uteName);
            this.panelEx.Controls.Add(this.ultraLabel3);
            this.panelEx.Controls.Add(this.ulName);
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // panelExLabel
            // 
            resources.ApplyResources(this.panelExLabel, "panelExLabel");
            this.panelExLabel.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelExLabel.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelExLabel.Name = "panelExLabel";
            this.panelExLabel.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelExLabel.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelExLabel.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelExLabel.Style.GradientAngle = 90;
            // 
            // panelControl
            // 
            resources.ApplyResources(this.panelControl, "panelControl");
            this.panelControl.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelControl.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelControl.Name = "panelControl";
            this.panelControl.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelControl.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelControl.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelControl.Style.GradientAngle = 90;
            // 
            // panelDocumentation
            // 
            this.panelDocumentation.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelDocumentation.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            resources.ApplyResources(this.panelDocumentation, "panelDocumentation");
            this.panelDocumentation.Name = "panelDocumentation";
            this.panelDocumentation.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelDocumentation.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelDocumentation.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelDocumentation.Style.GradientAngle = 90;
            // 
            // CustomPropertyEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.panelEx);
            this.Name = "CustomPropertyEditor";
            ((System.ComponentModel.ISupportInitialize)(this.uceType)).EndInit();
            this.panelEx.ResumeLayout(false);
            this.panelEx.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevComponents.DotNetBar.LabelX ultraLabel3;
        private DevComponents.DotNetBar.LabelX ulDescription;
        private DevComponents.DotNetBar.LabelX ulName;
        private DevComponents.DotNetBar.Controls.TextBoxX uteDescription;
        private DevComponents.DotNetBar.Controls.TextBoxX uteName;
        public Infragistics.Win.UltraWinEditors.UltraComboEditor uceType;
        private DevComponents.DotNetBar.PanelEx panelEx;
        private DevComponents.DotNetBar.PanelEx panelControl;
        private DevComponents.DotNetBar.PanelEx panelDocumentation;
        private DevComponents.DotNetBar.PanelEx panelExLabel;
    }
}
