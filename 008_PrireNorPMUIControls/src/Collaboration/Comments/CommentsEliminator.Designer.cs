using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using PrireNor.PM.Resources.UI.Controls;
using Infragistics.Win.UltraWinEditors;

namespace PrireNor.PM.UI.Controls.Collaboration.Comments
{
    partial class CommentsEliminator
    {
        private IContainer components;
        private PanelEx panelEx;
        private UltraComboEditor uceTime;
        private UltraComboEditor uceOption;
        private LabelX lbOlderThan;
        private LabelX lbDelete;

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

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommentsEliminator));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.uceTime = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.uceOption = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.lbOlderThan = new DevComponents.DotNetBar.LabelX();
            this.lbDelete = new DevComponents.DotNetBar.LabelX();
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uceTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceOption)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            this.panelEx.AccessibleDescription = null;
            this.panelEx.AccessibleName = null;
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx.Controls.Add(this.uceTime);
            this.panelEx.Controls.Add(this.uceOption);
            this.panelEx.Controls.Add(this.lbOlderThan);
            this.panelEx.Controls.Add(this.lbDelete);
            this.panelEx.Font = null;
            this.panelEx.Name = "panelEx";
            // 
            // 
            // 
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // uceTime
            // 
            this.uceTime.AccessibleDescription = null;
            this.uceTime.AccessibleName = null;
            resources.ApplyResources(this.uceTime, "uceTime");
            this.uceTime.BackgroundImage = null;
            this.uceTime.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.uceTime.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.uceTime.Font = null;
            this.uceTime.Name = "uceTime";
            // 
            // uceOption
            // 
            this.uceOption.AccessibleDescription = null;
            this.uceOption.AccessibleName = null;
            resources.ApplyResources(this.uceOption, "uceOption");
            this.uceOption.BackgroundImage = null;
            this.uceOption.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.uceOption.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.uceOption.Font = null;
            this.uceOption.Name = "uceOption";
            // 
            // lbOlderThan
            // 
            this.lbOlderThan.AccessibleDescription = null;
            this.lbOlderThan.AccessibleName = null;
            resources.ApplyResources(this.lbOlderThan, "lbOlderThan");
            this.lbOlderThan.BackgroundImage = null;
            // 
            // 
            // 
            this.lbOlderThan.BackgroundStyle.Class = "";
            this.lbOlderThan.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lbOlderThan.CommandParameter = null;
            this.lbOlderThan.Font = null;
            this.lbOlderThan.Name = "lbOlderThan";
            this.lbOlderThan.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // lbDelete
            // 
            this.lbDelete.AccessibleDescription = null;
            this.lbDelete.AccessibleName = null;
            resources.ApplyResources(this.lbDelete, "lbDelete");
            this.lbDelete.BackgroundImage = null;
            // 
            // 
            // 
            this.lbDelete.BackgroundStyle.Class = "";
            this.lbDelete.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lbDelete.CommandParameter = null;
            this.lbDelete.Font = null;
            this.lbDelete.Name = "lbDelete";
            this.lbDelete.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // CommentsEliminator
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.panelEx);
            this.Font = null;
            this.Name = "CommentsEliminator";
            this.panelEx.ResumeLayout(false);
            this.panelEx.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uceTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uceOption)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
