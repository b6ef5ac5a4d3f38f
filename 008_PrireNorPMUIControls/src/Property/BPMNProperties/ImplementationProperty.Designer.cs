namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    using PrireNor.PM.UI.Controls.Common;
    using PrireNor.PM.UI.Controls;
    partial class ImplementationProperty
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImplementationProperty));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.upeImplementation = new System.Windows.Forms.PictureBox();
            this.uceImplementation = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.ulImplementation = new DevComponents.DotNetBar.LabelX();
            this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upeImplementation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceImplementation)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.upeImplementation);
            this.panelEx.Controls.Add(this.uceImplementation);
            this.panelEx.Controls.Add(this.ulImplementation);
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // upeImplementation
            // 
            this.upeImplementation.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.upeImplementation, "upeImplementation");
            this.upeImplementation.Name = "upeImplementation";
            this.upeImplementation.TabStop = false;
            this.upeImplementation.MouseClick += new System.Windows.Forms.MouseEventHandler(this.upeImplementation_MouseClick);
            // 
            // uceImplementation
            // 
            this.uceImplementation.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.uceImplementation.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            resources.ApplyResources(this.uceImplementation, "uceImplementation");
            this.uceImplementation.Name = "uceImplementation";
            // 
            // ulImplementation
            // 
            // 
            // 
            // 
            this.ulImplementation.BackgroundStyle.Class = "";
            this.ulImplementation.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.ulImplementation, "ulImplementation");
            this.ulImplementation.Name = "ulImplementation";
            this.ulImplementation.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // ultraToolTipManager1
            // 
            this.ultraToolTipManager1.ContainingControl = this;
            // 
            // ImplementationProperty
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx);
            this.Name = "ImplementationProperty";
            this.panelEx.ResumeLayout(false);
            this.panelEx.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upeImplementation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceImplementation)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private DevComponents.DotNetBar.PanelEx panelEx;
        private DevComponents.DotNetBar.LabelX ulImplementation;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor uceImplementation;
        private System.Windows.Forms.PictureBox upeImplementation;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager1;
    }
}
