namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    partial class TimerEventDetailProperties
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimerEventDetailProperties));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.upbTimer = new System.Windows.Forms.PictureBox();
            this.ulTimer = new DevComponents.DotNetBar.LabelX();
            this.uneTimerCycle = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.uceTimerCycle = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.udeTimerDate = new Infragistics.Win.UltraWinEditors.UltraDateTimeEditor();
            this.ultraOptionSet = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.panelEx1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbTimer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uneTimerCycle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceTimerCycle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udeTimerDate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraOptionSet)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx1.Controls.Add(this.upbTimer);
            this.panelEx1.Controls.Add(this.ulTimer);
            this.panelEx1.Controls.Add(this.uneTimerCycle);
            this.panelEx1.Controls.Add(this.uceTimerCycle);
            this.panelEx1.Controls.Add(this.udeTimerDate);
            this.panelEx1.Controls.Add(this.ultraOptionSet);
            resources.ApplyResources(this.panelEx1, "panelEx1");
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            // 
            // upbTimer
            // 
            this.upbTimer.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.upbTimer, "upbTimer");
            this.upbTimer.Name = "upbTimer";
            this.upbTimer.TabStop = false;
            this.upbTimer.MouseClick += new System.Windows.Forms.MouseEventHandler(this.upbTimer_MouseClick);
            // 
            // ulTimer
            // 
            resources.ApplyResources(this.ulTimer, "ulTimer");
            this.ulTimer.Name = "ulTimer";
            this.ulTimer.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // uneTimerCycle
            // 
            this.uneTimerCycle.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            resources.ApplyResources(this.uneTimerCycle, "uneTimerCycle");
            this.uneTimerCycle.MaskDisplayMode = Infragistics.Win.UltraWinMaskedEdit.MaskMode.Raw;
            this.uneTimerCycle.MaskInput = "{double:9.1}";
            this.uneTimerCycle.Name = "uneTimerCycle";
            this.uneTimerCycle.Nullable = true;
            this.uneTimerCycle.NullText = "0";
            this.uneTimerCycle.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
            this.uneTimerCycle.PromptChar = ' ';
            this.uneTimerCycle.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            // 
            // uceTimerCycle
            // 
            this.uceTimerCycle.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.uceTimerCycle.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            resources.ApplyResources(this.uceTimerCycle, "uceTimerCycle");
            this.uceTimerCycle.Name = "uceTimerCycle";
            // 
            // udeTimerDate
            // 
            this.udeTimerDate.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            resources.ApplyResources(this.udeTimerDate, "udeTimerDate");
            this.udeTimerDate.Name = "udeTimerDate";
            this.udeTimerDate.SpinButtonAlignment = Infragistics.Win.ButtonAlignment.Right;
            // 
            // ultraOptionSet
            // 
            appearance1.ImageHAlign = Infragistics.Win.HAlign.Right;
            this.ultraOptionSet.Appearance = appearance1;
            this.ultraOptionSet.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.ultraOptionSet.GlyphStyle = Infragistics.Win.GlyphStyle.RadioButton;
            valueListItem1.DataValue = "Default Item";
            valueListItem2.DataValue = "ValueListItem1";
            this.ultraOptionSet.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2});
            this.ultraOptionSet.ItemSpacingHorizontal = 10;
            this.ultraOptionSet.ItemSpacingVertical = 2;
            resources.ApplyResources(this.ultraOptionSet, "ultraOptionSet");
            this.ultraOptionSet.Name = "ultraOptionSet";
            this.ultraOptionSet.ValueChanged += new System.EventHandler(this.ultraOptionSet_ValueChanged);
            // 
            // ultraToolTipManager1
            // 
            this.ultraToolTipManager1.ContainingControl = this;
            // 
            // TimerEventDetailProperties
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx1);
            this.Name = "TimerEventDetailProperties";
            this.panelEx1.ResumeLayout(false);
            this.panelEx1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbTimer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uneTimerCycle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceTimerCycle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udeTimerDate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraOptionSet)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx panelEx1;
        private Infragistics.Win.UltraWinEditors.UltraOptionSet ultraOptionSet;
        private Infragistics.Win.UltraWinEditors.UltraDateTimeEditor udeTimerDate;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor uceTimerCycle;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor uneTimerCycle;
        private DevComponents.DotNetBar.LabelX ulTimer;
        private System.Windows.Forms.PictureBox upbTimer;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager1;



    }
}
