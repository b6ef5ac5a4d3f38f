namespace PrireNor.PM.UI.Controls.Registration {
    partial class CodeRegister {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CodeRegister));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.linkGetActivationCode = new System.Windows.Forms.LinkLabel();
            this.txtEmail = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblPassword = new DevComponents.DotNetBar.LabelX();
            this.txtCode = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblEmail = new DevComponents.DotNetBar.LabelX();
            this.panelEx.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx
            // 
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.linkGetActivationCode);
            this.panelEx.Controls.Add(this.txtEmail);
            this.panelEx.Controls.Add(this.lblPassword);
            this.panelEx.Controls.Add(this.txtCode);
            this.panelEx.Controls.Add(this.lblEmail);
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelEx.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(210)))), ((int)(((byte)(255)))));
            this.panelEx.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.Tile;
            this.panelEx.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            this.panelEx.TextDockConstrained = false;
            // 
            // linkGetActivationCode
            // 
            this.linkGetActivationCode.ActiveLinkColor = System.Drawing.Color.SteelBlue;
            resources.ApplyResources(this.linkGetActivationCode, "linkGetActivationCode");
            this.linkGetActivationCode.DisabledLinkColor = System.Drawing.Color.SteelBlue;
            this.linkGetActivationCode.LinkColor = System.Drawing.Color.SteelBlue;
            this.linkGetActivationCode.Name = "linkGetActivationCode";
            this.linkGetActivationCode.TabStop = true;
            this.linkGetActivationCode.VisitedLinkColor = System.Drawing.Color.SteelBlue;
            this.linkGetActivationCode.Click += new System.EventHandler(this.linkGetActivationCode_Click);
            // 
            // txtEmail
            // 
            resources.ApplyResources(this.txtEmail, "txtEmail");
            // 
            // 
            // 
            this.txtEmail.Border.Class = "TextBoxBorder";
            this.txtEmail.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtEmail.Name = "txtEmail";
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
            // txtCode
            // 
            resources.ApplyResources(this.txtCode, "txtCode");
            // 
            // 
            // 
            this.txtCode.Border.Class = "TextBoxBorder";
            this.txtCode.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtCode.Name = "txtCode";
            // 
            // lblEmail
            // 
            resources.ApplyResources(this.lblEmail, "lblEmail");
            this.lblEmail.BackgroundStyle.Class = "";
            this.lblEmail.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // CodeRegister
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx);
            this.MinimumSize = new System.Drawing.Size(768, 532);
            this.Name = "CodeRegister";
            this.panelEx.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx panelEx;
        private DevComponents.DotNetBar.LabelX lblEmail;
        private DevComponents.DotNetBar.Controls.TextBoxX txtEmail;
        private DevComponents.DotNetBar.LabelX lblPassword;
        private DevComponents.DotNetBar.Controls.TextBoxX txtCode;
        public System.Windows.Forms.LinkLabel linkGetActivationCode;
    }
}
