namespace PrireNor.PM.UI.Controls.Property.PAF
{
    partial class CommonDistributions
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose ();
			}
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
			this.lbFirstProperty = new DevComponents.DotNetBar.LabelX ();
			this.uneFirstProperty = new Infragistics.Win.UltraWinEditors.UltraNumericEditor ();
			this.lbSecondProperty = new DevComponents.DotNetBar.LabelX ();
			this.uneSecondProperty = new Infragistics.Win.UltraWinEditors.UltraNumericEditor ();
			this.pnlFirstProperty = new DevComponents.DotNetBar.PanelEx ();
			this.pnlSecondProperty = new DevComponents.DotNetBar.PanelEx ();
			this.pnlThirdProperty = new DevComponents.DotNetBar.PanelEx ();
			this.uneThirdProperty = new Infragistics.Win.UltraWinEditors.UltraNumericEditor ();
			this.lbThirdProperty = new DevComponents.DotNetBar.LabelX ();
			this.pnQuarterProperty = new DevComponents.DotNetBar.PanelEx ();
			this.uneQuarterProperty = new Infragistics.Win.UltraWinEditors.UltraNumericEditor ();
			this.lbQuarterProperty = new DevComponents.DotNetBar.LabelX ();
			((System.ComponentModel.ISupportInitialize)(this.uneFirstProperty)).BeginInit ();
			((System.ComponentModel.ISupportInitialize)(this.uneSecondProperty)).BeginInit ();
			this.pnlFirstProperty.SuspendLayout ();
			this.pnlSecondProperty.SuspendLayout ();
			this.pnlThirdProperty.SuspendLayout ();
			((System.ComponentModel.ISupportInitialize)(this.uneThirdProperty)).BeginInit ();
			this.pnQuarterProperty.SuspendLayout ();
			((System.ComponentModel.ISupportInitialize)(this.uneQuarterProperty)).BeginInit ();
			this.SuspendLayout ();
			// 
			// lbFirstProperty
			// 
			// 
			// 
			// 
			this.lbFirstProperty.BackgroundStyle.Class = "";
			this.lbFirstProperty.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.lbFirstProperty.Location = new System.Drawing.Point (0, 1);
			this.lbFirstProperty.Name = "lbFirstProperty";
			this.lbFirstProperty.Size = new System.Drawing.Size (108, 23);
			this.lbFirstProperty.TabIndex = 0;
			this.lbFirstProperty.Text = "Property 1";
			// 
			// uneFirstProperty
			// 
			this.uneFirstProperty.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
			this.uneFirstProperty.Location = new System.Drawing.Point (116, 1);
			this.uneFirstProperty.MaskDisplayMode = Infragistics.Win.UltraWinMaskedEdit.MaskMode.Raw;
			this.uneFirstProperty.MaskInput = "{LOC}-nnnnnnnnnn.nn";
			this.uneFirstProperty.Name = "uneFirstProperty";
			this.uneFirstProperty.Nullable = true;
			this.uneFirstProperty.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
			this.uneFirstProperty.PromptChar = ' ';
			this.uneFirstProperty.Size = new System.Drawing.Size (54, 21);
			this.uneFirstProperty.TabIndex = 1;
			this.uneFirstProperty.Value = null;
			// 
			// lbSecondProperty
			// 
			// 
			// 
			// 
			this.lbSecondProperty.BackgroundStyle.Class = "";
			this.lbSecondProperty.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.lbSecondProperty.Location = new System.Drawing.Point (0, 2);
			this.lbSecondProperty.Name = "lbSecondProperty";
			this.lbSecondProperty.Size = new System.Drawing.Size (108, 23);
			this.lbSecondProperty.TabIndex = 2;
			this.lbSecondProperty.Text = "Property 2";
			this.lbSecondProperty.WordWrap = true;
			// 
			// uneSecondProperty
			// 
			this.uneSecondProperty.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
			this.uneSecondProperty.Location = new System.Drawing.Point (116, 1);
			this.uneSecondProperty.MaskDisplayMode = Infragistics.Win.UltraWinMaskedEdit.MaskMode.Raw;
			this.uneSecondProperty.MaskInput = "{LOC}-nnnnnnnnnn.nn";
			this.uneSecondProperty.Name = "uneSecondProperty";
			this.uneSecondProperty.Nullable = true;
			this.uneSecondProperty.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
			this.uneSecondProperty.PromptChar = ' ';
			this.uneSecondProperty.Size = new System.Drawing.Size (54, 21);
			this.uneSecondProperty.TabIndex = 3;
			this.uneSecondProperty.Value = null;
			// 
			// pnlFirstProperty
			// 
			this.pnlFirstProperty.CanvasColor = System.Drawing.SystemColors.Control;
			this.pnlFirstProperty.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.pnlFirstProperty.Controls.Add (this.lbFirstProperty);
			this.pnlFirstProperty.Controls.Add (this.uneFirstProperty);
			this.pnlFirstProperty.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlFirstProperty.Location = new System.Drawing.Point (0, 0);
			this.pnlFirstProperty.Name = "pnlFirstProperty";
			this.pnlFirstProperty.Size = new System.Drawing.Size (175, 25);
			// 
			// 
			// 
			this.pnlFirstProperty.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.pnlFirstProperty.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
			this.pnlFirstProperty.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
			this.pnlFirstProperty.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this.pnlFirstProperty.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.pnlFirstProperty.Style.GradientAngle = 90;
			this.pnlFirstProperty.TabIndex = 4;
			// 
			// pnlSecondProperty
			// 
			this.pnlSecondProperty.CanvasColor = System.Drawing.SystemColors.Control;
			this.pnlSecondProperty.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.pnlSecondProperty.Controls.Add (this.lbSecondProperty);
			this.pnlSecondProperty.Controls.Add (this.uneSecondProperty);
			this.pnlSecondProperty.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlSecondProperty.Location = new System.Drawing.Point (0, 25);
			this.pnlSecondProperty.Name = "pnlSecondProperty";
			this.pnlSecondProperty.Size = new System.Drawing.Size (175, 25);
			// 
			// 
			// 
			this.pnlSecondProperty.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.pnlSecondProperty.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
			this.pnlSecondProperty.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
			this.pnlSecondProperty.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this.pnlSecondProperty.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.pnlSecondProperty.Style.GradientAngle = 90;
			this.pnlSecondProperty.TabIndex = 5;
			// 
			// pnlThirdProperty
			// 
			this.pnlThirdProperty.CanvasColor = System.Drawing.SystemColors.Control;
			this.pnlThirdProperty.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.pnlThirdProperty.Controls.Add (this.uneThirdProperty);
			this.pnlThirdProperty.Controls.Add (this.lbThirdProperty);
			this.pnlThirdProperty.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlThirdProperty.Location = new System.Drawing.Point (0, 50);
			this.pnlThirdProperty.Name = "pnlThirdProperty";
			this.pnlThirdProperty.Size = new System.Drawing.Size (175, 25);
			// 
			// 
			// 
			this.pnlThirdProperty.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.pnlThirdProperty.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
			this.pnlThirdProperty.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
			this.pnlThirdProperty.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this.pnlThirdProperty.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.pnlThirdProperty.Style.GradientAngle = 90;
			this.pnlThirdProperty.TabIndex = 6;
			// 
			// uneThirdProperty
			// 
			this.uneThirdProperty.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
			this.uneThirdProperty.Location = new System.Drawing.Point (116, 1);
			this.uneThirdProperty.MaskDisplayMode = Infragistics.Win.UltraWinMaskedEdit.MaskMode.Raw;
			this.uneThirdProperty.MaskInput = "{LOC}-nnnnnnnnnn.nn";
			this.uneThirdProperty.Name = "uneThirdProperty";
			this.uneThirdProperty.Nullable = true;
			this.uneThirdProperty.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
			this.uneThirdProperty.PromptChar = ' ';
			this.uneThirdProperty.Size = new System.Drawing.Size (54, 21);
			this.uneThirdProperty.TabIndex = 4;
			this.uneThirdProperty.Value = null;
			// 
			// lbThirdProperty
			// 
			// 
			// 
			// 
			this.lbThirdProperty.BackgroundStyle.Class = "";
			this.lbThirdProperty.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.lbThirdProperty.Location = new System.Drawing.Point (0, 1);
			this.lbThirdProperty.Name = "lbThirdProperty";
			this.lbThirdProperty.Size = new System.Drawing.Size (108, 23);
			this.lbThirdProperty.TabIndex = 3;
			this.lbThirdProperty.Text = "Property 3";
			this.lbThirdProperty.WordWrap = true;
			// 
			// pnQuarterProperty
			// 
			this.pnQuarterProperty.CanvasColor = System.Drawing.SystemColors.Control;
			this.pnQuarterProperty.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.pnQuarterProperty.Controls.Add (this.uneQuarterProperty);
			this.pnQuarterProperty.Controls.Add (this.lbQuarterProperty);
			this.pnQuarterProperty.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnQuarterProperty.Location = new System.Drawing.Point (0, 75);
			this.pnQuarterProperty.Name = "pnQuarterProperty";
			this.pnQuarterProperty.Size = new System.Drawing.Size (175, 25);
			// 
			// 
			// 
			this.pnQuarterProperty.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.pnQuarterProperty.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
			this.pnQuarterProperty.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
			this.pnQuarterProperty.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this.pnQuarterProperty.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.pnQuarterProperty.Style.GradientAngle = 90;
			this.pnQuarterProperty.TabIndex = 7;
			// 
			// uneQuarterProperty
			// 
			this.uneQuarterProperty.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
			this.uneQuarterProperty.Location = new System.Drawing.Point (116, 1);
			this.uneQuarterProperty.MaskDisplayMode = Infragistics.Win.UltraWinMaskedEdit.MaskMode.Raw;
			this.uneQuarterProperty.MaskInput = "{LOC}-nnnnnnnnnn.nn";
			this.uneQuarterProperty.Name = "uneQuarterProperty";
			this.uneQuarterProperty.Nullable = true;
			this.uneQuarterProperty.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
			this.uneQuarterProperty.PromptChar = ' ';
			this.uneQuarterProperty.Size = new System.Drawing.Size (54, 21);
			this.uneQuarterProperty.TabIndex = 5;
			this.uneQuarterProperty.Value = null;
			// 
			// lbQuarterProperty
			// 
			// 
			// 
			// 
			this.lbQuarterProperty.BackgroundStyle.Class = "";
			this.lbQuarterProperty.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.lbQuarterProperty.Location = new System.Drawing.Point (0, 1);
			this.lbQuarterProperty.Name = "lbQuarterProperty";
			this.lbQuarterProperty.Size = new System.Drawing.Size (108, 23);
			this.lbQuarterProperty.TabIndex = 4;
			this.lbQuarterProperty.Text = "Property 4";
			this.lbQuarterProperty.WordWrap = true;
			// 
			// CommonDistributions
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add (this.pnQuarterProperty);
			this.Controls.Add (this.pnlThirdProperty);
			this.Controls.Add (this.pnlSecondProperty);
			this.Controls.Add (this.pnlFirstProperty);
			this.Name = "CommonDistributions";
			this.Size = new System.Drawing.Size (175, 100);
			((System.ComponentModel.ISupportInitialize)(this.uneFirstProperty)).EndInit ();
			((System.ComponentModel.ISupportInitialize)(this.uneSecondProperty)).EndInit ();
			this.pnlFirstProperty.ResumeLayout (false);
			this.pnlFirstProperty.PerformLayout ();
			this.pnlSecondProperty.ResumeLayout (false);
			this.pnlSecondProperty.PerformLayout ();
			this.pnlThirdProperty.ResumeLayout (false);
			this.pnlThirdProperty.PerformLayout ();
			((System.ComponentModel.ISupportInitialize)(this.uneThirdProperty)).EndInit ();
			this.pnQuarterProperty.ResumeLayout (false);
			this.pnQuarterProperty.PerformLayout ();
			((System.ComponentModel.ISupportInitialize)(this.uneQuarterProperty)).EndInit ();
			this.ResumeLayout (false);
		}        

        #endregion

        private DevComponents.DotNetBar.LabelX lbFirstProperty;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor uneFirstProperty;
        private DevComponents.DotNetBar.LabelX lbSecondProperty;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor uneSecondProperty;
        private DevComponents.DotNetBar.PanelEx pnlFirstProperty;
        private DevComponents.DotNetBar.PanelEx pnlSecondProperty;
        private DevComponents.DotNetBar.PanelEx pnlThirdProperty;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor uneThirdProperty;
        private DevComponents.DotNetBar.LabelX lbThirdProperty;
        private DevComponents.DotNetBar.PanelEx pnQuarterProperty;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor uneQuarterProperty;
        private DevComponents.DotNetBar.LabelX lbQuarterProperty;
    }
}
