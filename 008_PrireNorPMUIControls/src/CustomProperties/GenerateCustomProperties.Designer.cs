namespace PrireNor.PM.UI.Controls.CustomProperties
{
    partial class GenerateCustomProperties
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenerateCustomProperties));
            this.linkLabelAddField = new System.Windows.Forms.LinkLabel();
            this.panelExControls = new DevComponents.DotNetBar.PanelEx();
            this.ultraFlowLayoutManager1 = new Infragistics.Win.Misc.UltraFlowLayoutManager(this.components);
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.pnlLink = new DevComponents.DotNetBar.PanelEx();
            ((System.ComponentModel.ISupportInitialize)(this.ultraFlowLayoutManager1)).BeginInit();
            this.panelEx.SuspendLayout();
            this.pnlLink.SuspendLayout();
            this.SuspendLayout();
            // 
            // linkLabelAddField
            // 
            this.linkLabelAddField.ActiveLinkColor = System.Drawing.Color.DodgerBlue;
            resources.ApplyResources(this.linkLabelAddField, "linkLabelAddField");
            this.linkLabelAddField.LinkColor = System.Drawing.Color.DodgerBlue;
            this.linkLabelAddField.Name = "linkLabelAddField";
            this.linkLabelAddField.TabStop = true;
            this.linkLabelAddField.VisitedLinkColor = System.Drawing.Color.DodgerBlue;
            this.linkLabelAddField.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelAddField_LinkClicked);
            // 
            // panelExControls
            // 
            resources.ApplyResources(this.panelExControls, "panelExControls");
            this.panelExControls.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelExControls.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelExControls.Name = "panelExControls";
            this.panelExControls.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelExControls.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelExControls.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelExControls.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelExControls.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            // 
            // ultraFlowLayoutManager1
            // 
            this.ultraFlowLayoutManager1.ContainerControl = this.panelExControls;
            this.ultraFlowLayoutManager1.HorizontalAlignment = Infragistics.Win.Layout.DefaultableFlowLayoutAlignment.Near;
            this.ultraFlowLayoutManager1.HorizontalGap = 2;
            this.ultraFlowLayoutManager1.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.ultraFlowLayoutManager1.VerticalAlignment = Infragistics.Win.Layout.DefaultableFlowLayoutAlignment.Near;
            this.ultraFlowLayoutManager1.VerticalGap = 2;
            this.ultraFlowLayoutManager1.WrapItems = false;
            // 
            // panelEx
            // 
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx.Controls.Add(this.pnlLink);
            this.panelEx.Controls.Add(this.panelExControls);
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.BorderWidth = 0;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            // 
            // pnlLink
            // 
            resources.ApplyResources(this.pnlLink, "pnlLink");
            this.pnlLink.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlLink.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlLink.Controls.Add(this.linkLabelAddField);
            this.pnlLink.Name = "pnlLink";
            this.pnlLink.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlLink.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlLink.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlLink.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlLink.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            // 
            // GenerateCustomProperties
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panelEx);
            this.Name = "GenerateCustomProperties";
            ((System.ComponentModel.ISupportInitialize)(this.ultraFlowLayoutManager1)).EndInit();
            this.panelEx.ResumeLayout(false);
            this.pnlLink.ResumeLayout(false);
            this.pnlLink.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.LinkLabel linkLabelAddField;
        private DevComponents.DotNetBar.PanelEx panelExControls;
        private Infragistics.Win.Misc.UltraFlowLayoutManager ultraFlowLayoutManager1;
        private DevComponents.DotNetBar.PanelEx panelEx;
        private DevComponents.DotNetBar.PanelEx pnlLink;
    }
}
