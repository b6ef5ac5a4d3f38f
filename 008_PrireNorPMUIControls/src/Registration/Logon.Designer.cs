using System.Windows.Forms;
namespace PrireNor.PM.UI.Controls.Registration
{
	using PrireNor.PM.UI.Controls.Common;
	partial class Logon
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Logon));
            this.lblPassword = new DevComponents.DotNetBar.LabelX();
            this.txtPassword = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txtEmail = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblEmail = new DevComponents.DotNetBar.LabelX();
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.ultraPictureBox = new System.Windows.Forms.PictureBox();
            this.lnkForgotPassword = new System.Windows.Forms.LinkLabel();
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // lblPassword
            // 
            resources.ApplyResources(this.lblPassword, "lblPassword");
            // 
            // 
            // 
            this.lblPassword.BackgroundStyle.Class = "";
            this.lblPassword.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // txtPassword
            // 
            // 
            // 
            // 
            this.txtPassword.Border.Class = "TextBoxBorder";
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            // 
            // txtEmail
            // 
            // 
            // 
            // 
            this.txtEmail.Border.Class = "TextBoxBorder";
            resources.ApplyResources(this.txtEmail, "txtEmail");
            this.txtEmail.Name = "txtEmail";
            // 
            // lblEmail
            // 
            resources.ApplyResources(this.lblEmail, "lblEmail");
            // 
            // 
            // 
            this.lblEmail.BackgroundStyle.Class = "";
            this.lblEmail.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // panelEx
            // 
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.ultraPictureBox);
            this.panelEx.Controls.Add(this.lnkForgotPassword);
            this.panelEx.Controls.Add(this.lblEmail);
            this.panelEx.Controls.Add(this.txtEmail);
            this.panelEx.Controls.Add(this.lblPassword);
            this.panelEx.Controls.Add(this.txtPassword);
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
            // ultraPictureBox
            // 
            resources.ApplyResources(this.ultraPictureBox, "ultraPictureBox");
            this.ultraPictureBox.Name = "ultraPictureBox";
            this.ultraPictureBox.TabStop = false;
            // 
            // lnkForgotPassword
            // 
            this.lnkForgotPassword.ActiveLinkColor = System.Drawing.Color.SteelBlue;
            resources.ApplyResources(this.lnkForgotPassword, "lnkForgotPassword");
            this.lnkForgotPassword.LinkColor = System.Drawing.Color.SteelBlue;
            this.lnkForgotPassword.Name = "lnkForgotPassword";
            this.lnkForgotPassword.TabStop = true;
            this.lnkForgotPassword.VisitedLinkColor = System.Drawing.Color.SteelBlue;
            this.lnkForgotPassword.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkForgotPassword_LinkClicked);
            // 
            // Logon
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx);
            this.Name = "Logon";
            this.panelEx.ResumeLayout(false);
            this.panelEx.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraPictureBox)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		private DevComponents.DotNetBar.LabelX lblPassword;
		private DevComponents.DotNetBar.Controls.TextBoxX txtPassword;
		private DevComponents.DotNetBar.Controls.TextBoxX txtEmail;
		private DevComponents.DotNetBar.LabelX lblEmail;
		private DevComponents.DotNetBar.PanelEx panelEx;
        private LinkLabel lnkForgotPassword;
        private PictureBox ultraPictureBox;
	}
}
