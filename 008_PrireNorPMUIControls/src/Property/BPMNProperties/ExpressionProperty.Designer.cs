namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    partial class ExpressionProperty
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExpressionProperty));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.upbExpression = new System.Windows.Forms.PictureBox();
            this.ulExpression = new DevComponents.DotNetBar.LabelX();
            this.ulContentExpression = new DevComponents.DotNetBar.LabelX();
            this.btnExpression = new DevComponents.DotNetBar.ButtonX();
            this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbExpression)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.upbExpression);
            this.panelEx.Controls.Add(this.ulExpression);
            this.panelEx.Controls.Add(this.ulContentExpression);
            this.panelEx.Controls.Add(this.btnExpression);
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // upbExpression
            // 
            resources.ApplyResources(this.upbExpression, "upbExpression");
            this.upbExpression.Cursor = System.Windows.Forms.Cursors.Hand;
            this.upbExpression.Name = "upbExpression";
            this.upbExpression.TabStop = false;
            this.upbExpression.MouseClick += new System.Windows.Forms.MouseEventHandler(this.upbExpression_MouseClick);
            // 
            // ulExpression
            // 
            resources.ApplyResources(this.ulExpression, "ulExpression");
            this.ulExpression.BackgroundStyle.Class = "";
            this.ulExpression.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ulExpression.MaximumSize = new System.Drawing.Size(111, 18);
            this.ulExpression.Name = "ulExpression";
            this.ulExpression.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // ulContentExpression
            // 
            resources.ApplyResources(this.ulContentExpression, "ulContentExpression");
            this.ulContentExpression.BackgroundStyle.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.None;
            this.ulContentExpression.BackgroundStyle.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.ulContentExpression.BackgroundStyle.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.ulContentExpression.BackgroundStyle.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.ulContentExpression.BackgroundStyle.Class = "";
            this.ulContentExpression.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ulContentExpression.MaximumSize = new System.Drawing.Size(298, 21);
            this.ulContentExpression.MinimumSize = new System.Drawing.Size(150, 21);
            this.ulContentExpression.Name = "ulContentExpression";
            this.ulContentExpression.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            // 
            // btnExpression
            // 
            resources.ApplyResources(this.btnExpression, "btnExpression");
            this.btnExpression.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExpression.Name = "btnExpression";
            this.btnExpression.Click += new System.EventHandler(this.btnExpression_Click);
            // 
            // ultraToolTipManager1
            // 
            this.ultraToolTipManager1.ContainingControl = this;
            // 
            // ExpressionProperty
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx);
            this.MaximumSize = new System.Drawing.Size(460, 27);
            this.MinimumSize = new System.Drawing.Size(310, 27);
            this.Name = "ExpressionProperty";
            this.panelEx.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.upbExpression)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx panelEx;
        private DevComponents.DotNetBar.LabelX ulContentExpression;
        private DevComponents.DotNetBar.LabelX ulExpression;
        private System.Windows.Forms.PictureBox upbExpression;
        private DevComponents.DotNetBar.ButtonX btnExpression;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager1;

        private string tooltipTitle;
        private string tooltipDescription;

        private PrireNor.PM.BusinessEntities.BPMN20.Expression expression;
    }
}
