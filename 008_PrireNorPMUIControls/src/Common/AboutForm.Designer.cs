using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Common;
using DevComponents.DotNetBar;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.Resources.UI;

namespace PrireNor.PM.UI.Controls.Common
{
    partial class AboutForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.lblLicense = new DevComponents.DotNetBar.LabelX();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.stxtCredits = new ScrollableTextControl();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.ulContent = new System.Windows.Forms.Label();
            this.lblBradetecLink = new DevComponents.DotNetBar.LabelX();
            this.lblBradetecText = new DevComponents.DotNetBar.LabelX();
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.CanvasColor = System.Drawing.Color.Transparent;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.lblLicense);
            this.panelEx.Controls.Add(this.groupBox1);
            this.panelEx.Controls.Add(this.stxtCredits);
            this.panelEx.Controls.Add(this.pictureBox1);
            this.panelEx.Controls.Add(this.lblCopyright);
            this.panelEx.Controls.Add(this.ulContent);
            this.panelEx.Controls.Add(this.lblBradetecLink);
            this.panelEx.Controls.Add(this.lblBradetecText);
            this.panelEx.Name = "panelEx";
            // 
            // 
            // 
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelEx.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            this.panelEx.Click += new System.EventHandler(this.Element_Click);
            // 
            // lblLicense
            // 
            resources.ApplyResources(this.lblLicense, "lblLicense");
            // 
            // 
            // 
            this.lblLicense.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblLicense.Name = "lblLicense";
            this.lblLicense.MarkupLinkClick += new DevComponents.DotNetBar.MarkupLinkClickEventHandler(this.lblLicense_MarkupLinkClick);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // stxtCredits
            // 
            resources.ApplyResources(this.stxtCredits, "stxtCredits");
            this.stxtCredits.Name = "stxtCredits";
            this.stxtCredits.PauseOnClick = true;
            this.stxtCredits.Click += new System.EventHandler(this.Element_Click);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.Element_Click);
            // 
            // lblCopyright
            // 
            resources.ApplyResources(this.lblCopyright, "lblCopyright");
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Click += new System.EventHandler(this.Element_Click);
            // 
            // ulContent
            // 
            resources.ApplyResources(this.ulContent, "ulContent");
            this.ulContent.Name = "ulContent";
            this.ulContent.Click += new System.EventHandler(this.Element_Click);
            // 
            // lblBradetecLink
            // 
            resources.ApplyResources(this.lblBradetecLink, "lblBradetecLink");
            // 
            // 
            // 
            this.lblBradetecLink.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblBradetecLink.ImagePosition = DevComponents.DotNetBar.eImagePosition.Right;
            this.lblBradetecLink.Name = "lblBradetecLink";
            this.lblBradetecLink.TextAlignment = System.Drawing.StringAlignment.Far;
            this.lblBradetecLink.MarkupLinkClick += new DevComponents.DotNetBar.MarkupLinkClickEventHandler(this.lblBradetecLink_MarkupLinkClick);
            // 
            // lblBradetecText
            // 
            resources.ApplyResources(this.lblBradetecText, "lblBradetecText");
            // 
            // 
            // 
            this.lblBradetecText.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblBradetecText.ImagePosition = DevComponents.DotNetBar.eImagePosition.Right;
            this.lblBradetecText.Name = "lblBradetecText";
            this.lblBradetecText.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // AboutForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Click += new System.EventHandler(this.Element_Click);
            this.panelEx.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx panelEx;
        private System.Windows.Forms.Label ulContent;
        private System.Windows.Forms.Label lblCopyright;
        private System.Windows.Forms.PictureBox pictureBox1;

        private ScrollableTextControl stxtCredits;
        private System.Windows.Forms.GroupBox groupBox1;
        private LabelX lblLicense;
        private LabelX lblBradetecText;
        private LabelX lblBradetecLink;
    }
}
