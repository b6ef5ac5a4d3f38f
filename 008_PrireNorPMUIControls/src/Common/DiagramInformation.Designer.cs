namespace PrireNor.PM.UI.Controls.Common
{
    partial class DiagramInformation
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiagramInformation));
            this.pnlContainer = new DevComponents.DotNetBar.PanelEx();
            this.lblHistory = new DevComponents.DotNetBar.LabelX();
            this.ulvHistory = new Infragistics.Win.UltraWinListView.UltraListView();
            this.pnlContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ulvHistory)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlContainer
            // 
            this.pnlContainer.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlContainer.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.pnlContainer.Controls.Add(this.lblHistory);
            this.pnlContainer.Controls.Add(this.ulvHistory);
            resources.ApplyResources(this.pnlContainer, "pnlContainer");
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlContainer.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlContainer.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlContainer.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlContainer.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlContainer.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlContainer.Style.GradientAngle = 90;
            // 
            // lblHistory
            // 
            // 
            // lblHistory.BackgroundStyle
            // 
            this.lblHistory.BackgroundStyle.Class = "";
            this.lblHistory.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.lblHistory, "lblHistory");
            this.lblHistory.Name = "lblHistory";
            // 
            // ulvHistory
            // 
            resources.ApplyResources(this.ulvHistory, "ulvHistory");
            this.ulvHistory.Name = "ulvHistory";
            this.ulvHistory.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Details;
            this.ulvHistory.MainColumn.Width = 386;
            this.ulvHistory.ViewSettingsList.ColumnWidth = 386;
            this.ulvHistory.ViewSettingsList.MultiColumn = false;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlContainer);
            this.Name = "DiagramInformation";
            this.pnlContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ulvHistory)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// controlcontainer
        /// </summary>
        private DevComponents.DotNetBar.PanelEx pnlContainer;

        /// <summary>
        /// History listview
        /// </summary>
        private Infragistics.Win.UltraWinListView.UltraListView ulvHistory;

        /// <summary>
        /// History label
        /// </summary>
        private DevComponents.DotNetBar.LabelX lblHistory;
    }
}
