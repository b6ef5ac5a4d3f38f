using DevComponents.DotNetBar;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Resources.General;

namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    partial class MultiInstanceLoopProperties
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiInstanceLoopProperties));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.upbFlowCondition = new System.Windows.Forms.PictureBox();
            this.upbMiOrdering = new System.Windows.Forms.PictureBox();
            this.expressionComplex = new ExpressionProperty();
            this.uceFlowCondition = new UltraComboEditor();
            this.ulFlowCondition = new DevComponents.DotNetBar.LabelX();
            this.expressionProperty = new ExpressionProperty();
            this.uceOrdering = new UltraComboEditor();
            this.ulOrdering = new DevComponents.DotNetBar.LabelX();
            this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbFlowCondition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.upbMiOrdering)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceFlowCondition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceOrdering)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.upbFlowCondition);
            this.panelEx.Controls.Add(this.upbMiOrdering);
            this.panelEx.Controls.Add(this.expressionComplex);
            this.panelEx.Controls.Add(this.uceFlowCondition);
            this.panelEx.Controls.Add(this.ulFlowCondition);
            this.panelEx.Controls.Add(this.expressionProperty);
            this.panelEx.Controls.Add(this.uceOrdering);
            this.panelEx.Controls.Add(this.ulOrdering);
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // upbFlowCondition
            // 
            this.upbFlowCondition.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.upbFlowCondition, "upbFlowCondition");
            this.upbFlowCondition.Name = "upbFlowCondition";
            this.upbFlowCondition.TabStop = false;
            this.upbFlowCondition.MouseClick += new System.Windows.Forms.MouseEventHandler(this.upbFlowCondition_MouseClick);
            // 
            // upbMiOrdering
            // 
            this.upbMiOrdering.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.upbMiOrdering, "upbMiOrdering");
            this.upbMiOrdering.Name = "upbMiOrdering";
            this.upbMiOrdering.TabStop = false;
            this.upbMiOrdering.MouseClick += new System.Windows.Forms.MouseEventHandler(this.upbMiOrdering_MouseClick);
            // 
            // expressionComplex
            // 
            this.expressionComplex.Expression = null;
            resources.ApplyResources(this.expressionComplex, "expressionComplex");
            this.expressionComplex.MaximumSize = new System.Drawing.Size(460, 27);
            this.expressionComplex.MinimumSize = new System.Drawing.Size(310, 27);
            this.expressionComplex.Name = "expressionComplex";
            // 
            // uceFlowCondition
            // 
            this.uceFlowCondition.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.uceFlowCondition.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            resources.ApplyResources(this.uceFlowCondition, "uceFlowCondition");
            this.uceFlowCondition.Name = "uceFlowCondition";
            this.uceFlowCondition.SelectionChanged += new System.EventHandler(this.uceFlowCondition_SelectionChanged);
            // 
            // ulFlowCondition
            // 
            this.ulFlowCondition.BackgroundStyle.Class = "";
            this.ulFlowCondition.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.ulFlowCondition, "ulFlowCondition");
            this.ulFlowCondition.Name = "ulFlowCondition";
            this.ulFlowCondition.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // expressionProperty
            // 
            resources.ApplyResources(this.expressionProperty, "expressionProperty");
            this.expressionProperty.Expression = null;
            this.expressionProperty.MaximumSize = new System.Drawing.Size(460, 27);
            this.expressionProperty.MinimumSize = new System.Drawing.Size(310, 27);
            this.expressionProperty.Name = "expressionProperty";
            // 
            // uceOrdering
            // 
            this.uceOrdering.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.uceOrdering.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            resources.ApplyResources(this.uceOrdering, "uceOrdering");
            this.uceOrdering.Name = "uceOrdering";
            this.uceOrdering.SelectionChanged += new System.EventHandler(this.uceOrdering_SelectionChanged);
            // 
            // ulOrdering
            // 
            this.ulOrdering.BackgroundStyle.Class = "";
            this.ulOrdering.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.ulOrdering, "ulOrdering");
            this.ulOrdering.Name = "ulOrdering";
            this.ulOrdering.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // ultraToolTipManager1
            // 
            this.ultraToolTipManager1.ContainingControl = this;
            // 
            // MultiInstanceLoopProperties
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx);
            this.MinimumSize = new System.Drawing.Size(360, 63);
            this.Name = "MultiInstanceLoopProperties";
            this.panelEx.ResumeLayout(false);
            this.panelEx.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbFlowCondition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.upbMiOrdering)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceFlowCondition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceOrdering)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private PanelEx panelEx;
        private UltraComboEditor uceOrdering;
        private DevComponents.DotNetBar.LabelX ulOrdering;
        private ExpressionProperty expressionProperty;
        private UltraComboEditor uceFlowCondition;
        private DevComponents.DotNetBar.LabelX ulFlowCondition;
        private ExpressionProperty expressionComplex;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager1;
        private System.Windows.Forms.PictureBox upbMiOrdering;
        private System.Windows.Forms.PictureBox upbFlowCondition;
    }
}
