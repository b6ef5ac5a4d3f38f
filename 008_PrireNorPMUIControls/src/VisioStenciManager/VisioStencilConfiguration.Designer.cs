namespace PrireNor.PM.UI.Controls.VisioStenciManager
{
    partial class VisioStencilConfiguration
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisioStencilConfiguration));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.tabControl = new DevComponents.DotNetBar.TabControl();
            this.tabControlPanelExport = new DevComponents.DotNetBar.TabControlPanel();
            this.panelExExport = new DevComponents.DotNetBar.PanelEx();
            this.ultraLabel3 = new DevComponents.DotNetBar.LabelX();
            this.ultraLabel5 = new DevComponents.DotNetBar.LabelX();
            this.ulTitle = new DevComponents.DotNetBar.LabelX();
            this.tabItemExport = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanelImport = new DevComponents.DotNetBar.TabControlPanel();
            this.panelExImport = new DevComponents.DotNetBar.PanelEx();
            this.ultraLabel6 = new DevComponents.DotNetBar.LabelX();
            this.ulTitleImport = new DevComponents.DotNetBar.LabelX();
            this.ultraLabel4 = new DevComponents.DotNetBar.LabelX();
            this.tabItemImport = new DevComponents.DotNetBar.TabItem(this.components);
            this.ultraLabel1 = new DevComponents.DotNetBar.LabelX();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.ultraFlowLayoutManagerExport = new Infragistics.Win.Misc.UltraFlowLayoutManager(this.components);
            this.ultraFlowLayoutManagerImport = new Infragistics.Win.Misc.UltraFlowLayoutManager(this.components);
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabControlPanelExport.SuspendLayout();
            this.panelExExport.SuspendLayout();
            this.tabControlPanelImport.SuspendLayout();
            this.panelExImport.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraFlowLayoutManagerExport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraFlowLayoutManagerImport)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.tabControl);
            this.panelEx.Controls.Add(this.ultraLabel1);
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelEx.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // tabControl
            // 
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.BackColor = System.Drawing.Color.Transparent;
            this.tabControl.CanReorderTabs = true;
            this.tabControl.Controls.Add(this.tabControlPanelExport);
            this.tabControl.Controls.Add(this.tabControlPanelImport);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.tabControl.SelectedTabIndex = 0;
            this.tabControl.Style = DevComponents.DotNetBar.eTabStripStyle.Office2007Dock;
            this.tabControl.TabLayoutType = DevComponents.DotNetBar.eTabLayoutType.FixedWithNavigationBox;
            this.tabControl.Tabs.Add(this.tabItemExport);
            this.tabControl.Tabs.Add(this.tabItemImport);
            // 
            // tabControlPanelExport
            // 
            this.tabControlPanelExport.Controls.Add(this.panelExExport);
            resources.ApplyResources(this.tabControlPanelExport, "tabControlPanelExport");
            this.tabControlPanelExport.Name = "tabControlPanelExport";
            this.tabControlPanelExport.Style.BackColor1.Color = System.Drawing.Color.FromArgb(221, 230, 247);
            this.tabControlPanelExport.Style.BackColor2.Color = System.Drawing.Color.FromArgb(138, 168, 228);
            this.tabControlPanelExport.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanelExport.Style.BorderColor.Color = System.Drawing.Color.FromArgb(146, 165, 199);
            this.tabControlPanelExport.Style.BorderSide = DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right | DevComponents.DotNetBar.eBorderSide.Bottom;
            this.tabControlPanelExport.Style.GradientAngle = -90;
            this.tabControlPanelExport.TabItem = this.tabItemExport;
            // 
            // panelExExport
            // 
            resources.ApplyResources(this.panelExExport, "panelExExport");
            this.panelExExport.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelExExport.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelExExport.Controls.Add(this.ultraLabel3);
            this.panelExExport.Controls.Add(this.ultraLabel5);
            this.panelExExport.Controls.Add(this.ulTitle);
            this.panelExExport.Name = "panelExExport";
            this.panelExExport.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelExExport.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelExExport.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelExExport.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelExExport.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelExExport.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelExExport.Style.GradientAngle = 90;
            this.panelExExport.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.panelExExport_ControlAdded);
            // 
            // ultraLabel3
            // 
            resources.ApplyResources(this.ultraLabel3, "ultraLabel3");
            this.ultraLabel3.Name = "ultraLabel3";
            // 
            // ultraLabel5
            // 
            resources.ApplyResources(this.ultraLabel5, "ultraLabel5");
            this.ultraLabel5.Name = "ultraLabel5";
            // 
            // ulTitle
            // 
            resources.ApplyResources(this.ulTitle, "ulTitle");
            this.ulTitle.Name = "ulTitle";
            // 
            // tabItemExport
            // 
            this.tabItemExport.AttachedControl = this.tabControlPanelExport;
            this.tabItemExport.BackColor = System.Drawing.Color.FromArgb(221, 230, 247);
            this.tabItemExport.BackColor2 = System.Drawing.Color.FromArgb(138, 168, 228);
            this.tabItemExport.Name = "tabItemExport";
            this.tabItemExport.PredefinedColor = DevComponents.DotNetBar.eTabItemColor.Blue;
            resources.ApplyResources(this.tabItemExport, "tabItemExport");
            // 
            // tabControlPanelImport
            // 
            this.tabControlPanelImport.Controls.Add(this.panelExImport);
            resources.ApplyResources(this.tabControlPanelImport, "tabControlPanelImport");
            this.tabControlPanelImport.Name = "tabControlPanelImport";
            this.tabControlPanelImport.Style.BackColor1.Color = System.Drawing.Color.FromArgb(253, 253, 254);
            this.tabControlPanelImport.Style.BackColor2.Color = System.Drawing.Color.FromArgb(157, 188, 227);
            this.tabControlPanelImport.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanelImport.Style.BorderColor.Color = System.Drawing.Color.FromArgb(146, 165, 199);
            this.tabControlPanelImport.Style.BorderSide = DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right | DevComponents.DotNetBar.eBorderSide.Bottom;
            this.tabControlPanelImport.Style.GradientAngle = 90;
            this.tabControlPanelImport.TabItem = this.tabItemImport;
            // 
            // panelExImport
            // 
            resources.ApplyResources(this.panelExImport, "panelExImport");
            this.panelExImport.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelExImport.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelExImport.Controls.Add(this.ultraLabel6);
            this.panelExImport.Controls.Add(this.ulTitleImport);
            this.panelExImport.Controls.Add(this.ultraLabel4);
            this.panelExImport.Name = "panelExImport";
            this.panelExImport.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelExImport.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelExImport.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelExImport.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelExImport.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelExImport.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelExImport.Style.GradientAngle = 90;
            this.panelExImport.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.panelExImport_ControlAdded);
            // 
            // ultraLabel6
            // 
            resources.ApplyResources(this.ultraLabel6, "ultraLabel6");
            this.ultraLabel6.Name = "ultraLabel6";
            // 
            // ulTitleImport
            // 
            resources.ApplyResources(this.ulTitleImport, "ulTitleImport");
            this.ulTitleImport.Name = "ulTitleImport";
            // 
            // ultraLabel4
            // 
            resources.ApplyResources(this.ultraLabel4, "ultraLabel4");
            this.ultraLabel4.Name = "ultraLabel4";
            // 
            // tabItemImport
            // 
            this.tabItemImport.AttachedControl = this.tabControlPanelImport;
            this.tabItemImport.Name = "tabItemImport";
            resources.ApplyResources(this.tabItemImport, "tabItemImport");
            // 
            // ultraLabel1
            // 
            resources.ApplyResources(this.ultraLabel1, "ultraLabel1");
            this.ultraLabel1.Name = "ultraLabel1";
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog_FileOk);
            // 
            // ultraFlowLayoutManagerExport
            // 
            this.ultraFlowLayoutManagerExport.ContainerControl = this.panelExExport;
            // 
            // ultraFlowLayoutManagerImport
            // 
            this.ultraFlowLayoutManagerImport.ContainerControl = this.panelExImport;
            // 
            // VisioStencilConfiguration
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx);
            this.Name = "VisioStencilConfiguration";
            this.panelEx.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tabControlPanelExport.ResumeLayout(false);
            this.panelExExport.ResumeLayout(false);
            this.tabControlPanelImport.ResumeLayout(false);
            this.panelExImport.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraFlowLayoutManagerExport)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraFlowLayoutManagerImport)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx panelEx;
        private DevComponents.DotNetBar.LabelX ultraLabel1;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private DevComponents.DotNetBar.TabControl tabControl;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanelExport;
        private DevComponents.DotNetBar.PanelEx panelExExport;
        private DevComponents.DotNetBar.TabItem tabItemExport;
        private Infragistics.Win.Misc.UltraFlowLayoutManager ultraFlowLayoutManagerExport;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanelImport;
        private DevComponents.DotNetBar.PanelEx panelExImport;
        private DevComponents.DotNetBar.TabItem tabItemImport;
        private Infragistics.Win.Misc.UltraFlowLayoutManager ultraFlowLayoutManagerImport;
        private DevComponents.DotNetBar.LabelX ultraLabel4;
        private DevComponents.DotNetBar.LabelX ultraLabel5;
        private DevComponents.DotNetBar.LabelX ulTitle;
        private DevComponents.DotNetBar.LabelX ulTitleImport;
        private DevComponents.DotNetBar.LabelX ultraLabel3;
        private DevComponents.DotNetBar.LabelX ultraLabel6;
    }
}
