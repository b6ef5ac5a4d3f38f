namespace PrireNor.PM.UI.Controls
{
    partial class BpmnElementDefaultSizeControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BpmnElementDefaultSizeControl));
            this.lnk_restoreAll = new System.Windows.Forms.LinkLabel();
            this.nud_height = new System.Windows.Forms.NumericUpDown();
            this.lbl_height = new System.Windows.Forms.Label();
            this.nud_width = new System.Windows.Forms.NumericUpDown();
            this.lbl_width = new System.Windows.Forms.Label();
            this.lbl_info = new System.Windows.Forms.Label();
            this.panMain = new DevComponents.DotNetBar.PanelEx();
            this._flowChart = new Crainiate.ERM4.Flowcharting.Flowchart();
            ((System.ComponentModel.ISupportInitialize)(this.nud_height)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_width)).BeginInit();
            this.panMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // lnk_restoreAll
            // 
            resources.ApplyResources(this.lnk_restoreAll, "lnk_restoreAll");
            this.lnk_restoreAll.Name = "lnk_restoreAll";
            this.lnk_restoreAll.TabStop = true;
            this.lnk_restoreAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnk_restoreAll_LinkClicked);
            // 
            // nud_height
            // 
            resources.ApplyResources(this.nud_height, "nud_height");
            this.nud_height.Name = "nud_height";
            this.nud_height.ValueChanged += new System.EventHandler(this.nud_height_ValueChanged);
            // 
            // lbl_height
            // 
            resources.ApplyResources(this.lbl_height, "lbl_height");
            this.lbl_height.Name = "lbl_height";
            // 
            // nud_width
            // 
            resources.ApplyResources(this.nud_width, "nud_width");
            this.nud_width.Name = "nud_width";
            this.nud_width.ValueChanged += new System.EventHandler(this.nud_width_ValueChanged);
            // 
            // lbl_width
            // 
            resources.ApplyResources(this.lbl_width, "lbl_width");
            this.lbl_width.Name = "lbl_width";
            // 
            // lbl_info
            // 
            resources.ApplyResources(this.lbl_info, "lbl_info");
            this.lbl_info.Name = "lbl_info";
            // 
            // panMain
            // 
            this.panMain.CanvasColor = System.Drawing.SystemColors.Control;
            this.panMain.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panMain.Controls.Add(this._flowChart);
            this.panMain.Controls.Add(this.lbl_width);
            this.panMain.Controls.Add(this.nud_width);
            this.panMain.Controls.Add(this.lbl_height);
            this.panMain.Controls.Add(this.lnk_restoreAll);
            this.panMain.Controls.Add(this.nud_height);
            this.panMain.Controls.Add(this.lbl_info);
            resources.ApplyResources(this.panMain, "panMain");
            this.panMain.Name = "panMain";
            this.panMain.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panMain.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panMain.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panMain.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panMain.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panMain.Style.GradientAngle = 90;
            // 
            // _flowChart
            // 
            resources.ApplyResources(this._flowChart, "_flowChart");
            this._flowChart.DiagramSize = new System.Drawing.Size(800, 440);
            this._flowChart.DragElement = null;
            this._flowChart.GridColor = System.Drawing.Color.Silver;
            this._flowChart.GridSize = new System.Drawing.Size(20, 20);
            this._flowChart.Name = "_flowChart";
            this._flowChart.PageLineSize = new System.Drawing.SizeF(0F, 0F);
            this._flowChart.Spacing = new System.Drawing.SizeF(40F, 40F);
            this._flowChart.WorkspaceColor = System.Drawing.SystemColors.AppWorkspace;
            this._flowChart.Zoom = 100F;
            this._flowChart.SelectedChanged += new System.EventHandler(this.flowChart_SelectedChanged);
            this._flowChart.Click += new System.EventHandler(this.flowChart_Click);
            this._flowChart.DoubleClick += new System.EventHandler(this.flowChart_DoubleClick);
            // 
            // BpmnElementDefaultSizeControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panMain);
            this.Name = "BpmnElementDefaultSizeControl";
            this.Load += new System.EventHandler(this.BpmnElementDefaultSizeControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nud_height)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_width)).EndInit();
            this.panMain.ResumeLayout(false);
            this.panMain.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.LinkLabel lnk_restoreAll;
        private System.Windows.Forms.NumericUpDown nud_height;
        private System.Windows.Forms.Label lbl_height;
        private System.Windows.Forms.NumericUpDown nud_width;
        private System.Windows.Forms.Label lbl_width;
        private System.Windows.Forms.Label lbl_info;
        private DevComponents.DotNetBar.PanelEx panMain;
        private Crainiate.ERM4.Flowcharting.Flowchart _flowChart;
    }
}
