#pragma warning disable 1591

namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    partial class SequenceFlowProperties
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SequenceFlowProperties));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.ConditionExpression = new ExpressionProperty();
            this.upbConditionType = new System.Windows.Forms.PictureBox();
            this.uceConditionType = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.ulConditionType = new DevComponents.DotNetBar.LabelX();
            this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbConditionType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceConditionType)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.ConditionExpression);
            this.panelEx.Controls.Add(this.upbConditionType);
            this.panelEx.Controls.Add(this.uceConditionType);
            this.panelEx.Controls.Add(this.ulConditionType);
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // ConditionExpression
            // 
            resources.ApplyResources(this.ConditionExpression, "ConditionExpression");
            this.ConditionExpression.Expression = null;
            this.ConditionExpression.MaximumSize = new System.Drawing.Size(460, 27);
            this.ConditionExpression.MinimumSize = new System.Drawing.Size(310, 27);
            this.ConditionExpression.Name = "ConditionExpression";
            // 
            // upbConditionType
            // 
            this.upbConditionType.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.upbConditionType, "upbConditionType");
            this.upbConditionType.Name = "upbConditionType";
            this.upbConditionType.TabStop = false;
            this.upbConditionType.MouseClick += new System.Windows.Forms.MouseEventHandler(this.upbConditionType_MouseClick);
            // 
            // uceConditionType
            // 
            this.uceConditionType.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.uceConditionType.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            resources.ApplyResources(this.uceConditionType, "uceConditionType");
            this.uceConditionType.Name = "uceConditionType";
            this.uceConditionType.SelectionChanged += new System.EventHandler(this.uceConditionType_SelectionChanged);
            // 
            // ulConditionType
            // 
            // 
            // 
            // 
            this.ulConditionType.BackgroundStyle.Class = "";
            this.ulConditionType.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.ulConditionType, "ulConditionType");
            this.ulConditionType.Name = "ulConditionType";
            this.ulConditionType.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // ultraToolTipManager1
            // 
            this.ultraToolTipManager1.ContainingControl = this;
            // 
            // SequenceFlowProperties
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx);
            this.MinimumSize = new System.Drawing.Size(360, 63);
            this.Name = "SequenceFlowProperties";
            this.panelEx.ResumeLayout(false);
            this.panelEx.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbConditionType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceConditionType)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private DevComponents.DotNetBar.PanelEx panelEx;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor uceConditionType;
        private DevComponents.DotNetBar.LabelX ulConditionType;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager1;
        private System.Windows.Forms.PictureBox upbConditionType;
        private ExpressionProperty ConditionExpression;

  }
}
#pragma warning restore 1591
