namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    partial class ComboProperty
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComboProperty));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.upbHelp = new System.Windows.Forms.PictureBox();
            this.uceOptions = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.ulTitle = new DevComponents.DotNetBar.LabelX();
            this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbHelp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceOptions)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.upbHelp);
            this.panelEx.Controls.Add(this.uceOptions);
            this.panelEx.Controls.Add(this.ulTitle);
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // upbHelp
            // 
            this.upbHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.upbHelp, "upbHelp");
            this.upbHelp.Name = "upbHelp";
            this.upbHelp.TabStop = false;
            this.upbHelp.MouseClick += new System.Windows.Forms.MouseEventHandler(this.upbHelp_MouseClick);
            // 
            // uceOptions
            // 
            resources.ApplyResources(this.uceOptions, "uceOptions");
            this.uceOptions.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.uceOptions.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.uceOptions.Name = "uceOptions";
            // 
            // ulTitle
            // 
            this.ulTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.ulTitle, "ulTitle");
            this.ulTitle.Name = "ulTitle";
            this.ulTitle.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // ultraToolTipManager1
            // 
            this.ultraToolTipManager1.ContainingControl = this;
            // 
            // ComboProperty
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx);
            this.Name = "ComboProperty";
            this.panelEx.ResumeLayout(false);
            this.panelEx.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbHelp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceOptions)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private DevComponents.DotNetBar.PanelEx panelEx;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor uceOptions;
        private DevComponents.DotNetBar.LabelX ulTitle;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager1;
        private System.Windows.Forms.PictureBox upbHelp;
    }
}
