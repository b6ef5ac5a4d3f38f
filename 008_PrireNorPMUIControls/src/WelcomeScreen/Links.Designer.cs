namespace PrireNor.PM.UI.Controls.WelcomeScreen
{
    partial class Links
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Links));
            this.panelOthers = new DevComponents.DotNetBar.PanelEx();
            this.panelBpmn = new DevComponents.DotNetBar.PanelEx();
            this.upLearnBpmn = new System.Windows.Forms.PictureBox();
            this.llLearnBpmn = new System.Windows.Forms.LinkLabel();
            this.panelVideo = new DevComponents.DotNetBar.PanelEx();
            this.upbSeeDemo = new System.Windows.Forms.PictureBox();
            this.llDemo = new System.Windows.Forms.LinkLabel();
            this.panelSupport = new DevComponents.DotNetBar.PanelEx();
            this.upbSupport = new System.Windows.Forms.PictureBox();
            this.llSupport = new System.Windows.Forms.LinkLabel();
            this.panelOthers.SuspendLayout();
            this.panelBpmn.SuspendLayout();
            this.panelVideo.SuspendLayout();
            this.panelSupport.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelOthers
            // 
            this.panelOthers.AccessibleDescription = null;
            this.panelOthers.AccessibleName = null;
            resources.ApplyResources(this.panelOthers, "panelOthers");
            this.panelOthers.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelOthers.ColorScheme.DockSiteBackColorGradientAngle = 0;
            this.panelOthers.ColorScheme.ItemDesignTimeBorder = System.Drawing.Color.Black;
            this.panelOthers.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelOthers.Controls.Add(this.panelBpmn);
            this.panelOthers.Controls.Add(this.panelVideo);
            this.panelOthers.Controls.Add(this.panelSupport);
            this.panelOthers.Font = null;
            this.panelOthers.Name = "panelOthers";
            this.panelOthers.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelOthers.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelOthers.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelOthers.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelOthers.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelOthers.Style.GradientAngle = 90;
            // 
            // panelBpmn
            // 
            this.panelBpmn.AccessibleDescription = null;
            this.panelBpmn.AccessibleName = null;
            resources.ApplyResources(this.panelBpmn, "panelBpmn");
            this.panelBpmn.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelBpmn.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelBpmn.Controls.Add(this.upLearnBpmn);
            this.panelBpmn.Controls.Add(this.llLearnBpmn);
            this.panelBpmn.Font = null;
            this.panelBpmn.Name = "panelBpmn";
            this.panelBpmn.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelBpmn.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelBpmn.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelBpmn.Style.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelBpmn.Style.BackgroundImage")));
            this.panelBpmn.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelBpmn.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelBpmn.Style.GradientAngle = 90;
            // 
            // upLearnBpmn
            // 
            this.upLearnBpmn.AccessibleDescription = null;
            this.upLearnBpmn.AccessibleName = null;
            resources.ApplyResources(this.upLearnBpmn, "upLearnBpmn");
            this.upLearnBpmn.BackgroundImage = null;
            this.upLearnBpmn.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.upLearnBpmn.Font = null;
            this.upLearnBpmn.Image = ((System.Drawing.Image)(resources.GetObject("upLearnBpmn.Image")));
            this.upLearnBpmn.Name = "upLearnBpmn";
            this.upLearnBpmn.Click += new System.EventHandler(this.OnLearnBpmn);
            // 
            // llLearnBpmn
            // 
            this.llLearnBpmn.AccessibleDescription = null;
            this.llLearnBpmn.AccessibleName = null;
            this.llLearnBpmn.ActiveLinkColor = System.Drawing.Color.FromArgb(56, 99, 144);
            resources.ApplyResources(this.llLearnBpmn, "llLearnBpmn");
            this.llLearnBpmn.DisabledLinkColor = System.Drawing.Color.FromArgb(56, 99, 144);
            this.llLearnBpmn.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.llLearnBpmn.LinkColor = System.Drawing.Color.FromArgb(56, 99, 144);
            this.llLearnBpmn.Name = "llLearnBpmn";
            this.llLearnBpmn.TabStop = true;
            this.llLearnBpmn.VisitedLinkColor = System.Drawing.Color.FromArgb(56, 99, 144);
            this.llLearnBpmn.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llLearnBpmn_LinkClicked);
            // 
            // panelVideo
            // 
            this.panelVideo.AccessibleDescription = null;
            this.panelVideo.AccessibleName = null;
            resources.ApplyResources(this.panelVideo, "panelVideo");
            this.panelVideo.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelVideo.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelVideo.Controls.Add(this.upbSeeDemo);
            this.panelVideo.Controls.Add(this.llDemo);
            this.panelVideo.Font = null;
            this.panelVideo.Name = "panelVideo";
            this.panelVideo.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelVideo.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelVideo.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelVideo.Style.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelVideo.Style.BackgroundImage")));
            this.panelVideo.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelVideo.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelVideo.Style.GradientAngle = 90;
            this.panelVideo.StyleMouseOver.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelVideo.StyleMouseOver.BackgroundImage")));
            // 
            // upbSeeDemo
            // 
            this.upbSeeDemo.AccessibleDescription = null;
            this.upbSeeDemo.AccessibleName = null;
            resources.ApplyResources(this.upbSeeDemo, "upbSeeDemo");
            this.upbSeeDemo.BackgroundImage = null;
            this.upbSeeDemo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.upbSeeDemo.Font = null;
            this.upbSeeDemo.Image = ((System.Drawing.Image)(resources.GetObject("upbSeeDemo.Image")));
            this.upbSeeDemo.Name = "upbSeeDemo";
            this.upbSeeDemo.Click += new System.EventHandler(this.OnSeeDemo);
            // 
            // llDemo
            // 
            this.llDemo.AccessibleDescription = null;
            this.llDemo.AccessibleName = null;
            this.llDemo.ActiveLinkColor = System.Drawing.Color.FromArgb(56, 99, 144);
            resources.ApplyResources(this.llDemo, "llDemo");
            this.llDemo.DisabledLinkColor = System.Drawing.Color.FromArgb(56, 99, 144);
            this.llDemo.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.llDemo.LinkColor = System.Drawing.Color.FromArgb(56, 99, 144);
            this.llDemo.Name = "llDemo";
            this.llDemo.TabStop = true;
            this.llDemo.VisitedLinkColor = System.Drawing.Color.FromArgb(56, 99, 144);
            this.llDemo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llDemo_LinkClicked);
            // 
            // panelSupport
            // 
            this.panelSupport.AccessibleDescription = null;
            this.panelSupport.AccessibleName = null;
            resources.ApplyResources(this.panelSupport, "panelSupport");
            this.panelSupport.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelSupport.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelSupport.Controls.Add(this.upbSupport);
            this.panelSupport.Controls.Add(this.llSupport);
            this.panelSupport.Font = null;
            this.panelSupport.Name = "panelSupport";
            this.panelSupport.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelSupport.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelSupport.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelSupport.Style.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelSupport.Style.BackgroundImage")));
            this.panelSupport.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelSupport.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelSupport.Style.GradientAngle = 90;
            // 
            // upbSupport
            // 
            this.upbSupport.AccessibleDescription = null;
            this.upbSupport.AccessibleName = null;
            resources.ApplyResources(this.upbSupport, "upbSupport");
            this.upbSupport.BackgroundImage = null;
            this.upbSupport.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.upbSupport.Font = null;
            this.upbSupport.Image = ((System.Drawing.Image)(resources.GetObject("upbSupport.Image")));
            this.upbSupport.Name = "upbSupport";
            this.upbSupport.Click += new System.EventHandler(this.OnSupport);
            // 
            // llSupport
            // 
            this.llSupport.AccessibleDescription = null;
            this.llSupport.AccessibleName = null;
            this.llSupport.ActiveLinkColor = System.Drawing.Color.FromArgb(56, 99, 144);
            resources.ApplyResources(this.llSupport, "llSupport");
            this.llSupport.DisabledLinkColor = System.Drawing.Color.FromArgb(56, 99, 144);
            this.llSupport.ForeColor = System.Drawing.Color.Black;
            this.llSupport.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.llSupport.LinkColor = System.Drawing.Color.FromArgb(56, 99, 144);
            this.llSupport.Name = "llSupport";
            this.llSupport.TabStop = true;
            this.llSupport.VisitedLinkColor = System.Drawing.Color.FromArgb(56, 99, 144);
            this.llSupport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llSupport_LinkClicked);
            // 
            // Links
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.panelOthers);
            this.Font = null;
            this.Name = "Links";
            this.panelOthers.ResumeLayout(false);
            this.panelBpmn.ResumeLayout(false);
            this.panelVideo.ResumeLayout(false);
            this.panelSupport.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx panelOthers;
        private System.Windows.Forms.PictureBox upbSupport;
        private System.Windows.Forms.PictureBox upLearnBpmn;
        private System.Windows.Forms.PictureBox upbSeeDemo;
        private System.Windows.Forms.LinkLabel llLearnBpmn;
        private System.Windows.Forms.LinkLabel llDemo;
        private System.Windows.Forms.LinkLabel llSupport;
        private DevComponents.DotNetBar.PanelEx panelSupport;
        private DevComponents.DotNetBar.PanelEx panelVideo;
        private DevComponents.DotNetBar.PanelEx panelBpmn;
    }
}
