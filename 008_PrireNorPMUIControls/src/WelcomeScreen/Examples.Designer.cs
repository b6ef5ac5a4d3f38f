namespace PrireNor.PM.UI.Controls.WelcomeScreen
{
    partial class Examples
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Examples));
            this.panelExamples = new DevComponents.DotNetBar.PanelEx();
            this.lOpenExamples = new DevComponents.DotNetBar.LabelX();
            this.ulfExamples = new Infragistics.Win.Misc.UltraFlowLayoutManager(this.components);
            this.panelExamples.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ulfExamples)).BeginInit();
            this.SuspendLayout();
            // 
            // panelExamples
            // 
            this.panelExamples.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelExamples.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelExamples.Controls.Add(this.lOpenExamples);
            resources.ApplyResources(this.panelExamples, "panelExamples");
            this.panelExamples.Name = "panelExamples";
            this.panelExamples.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelExamples.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelExamples.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelExamples.Style.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelExamples.Style.BackgroundImage")));
            this.panelExamples.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelExamples.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelExamples.Style.GradientAngle = 90;
            this.panelExamples.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.panelExamples_ControlAdded);
            // 
            // lOpenExamples
            // 
            resources.ApplyResources(this.lOpenExamples, "lOpenExamples");
            this.lOpenExamples.Name = "lOpenExamples";
            // 
            // ulfExamples
            // 
            this.ulfExamples.ContainerControl = this.panelExamples;
            this.ulfExamples.HorizontalGap = 2;
            this.ulfExamples.VerticalGap = 1;
            // 
            // Examples
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelExamples);
            this.Name = "Examples";
            this.panelExamples.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ulfExamples)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private DevComponents.DotNetBar.PanelEx panelExamples;
        private Infragistics.Win.Misc.UltraFlowLayoutManager ulfExamples;
        private DevComponents.DotNetBar.LabelX lOpenExamples;

    }
}
