using System.Runtime.CompilerServices;
namespace PrireNor.PM.UI.Controls.Registration
{
    partial class Registration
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
        private void InitializeComponent() {
          System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Registration));
          this.lblEmail = new DevComponents.DotNetBar.LabelX();
          this.txtEmail = new DevComponents.DotNetBar.Controls.TextBoxX();
          this.txtPassword = new DevComponents.DotNetBar.Controls.TextBoxX();
          this.lblPassword = new DevComponents.DotNetBar.LabelX();
          this.lblConfirmPassword = new DevComponents.DotNetBar.LabelX();
          this.txtConfirmPassword = new DevComponents.DotNetBar.Controls.TextBoxX();
          this.txtName = new DevComponents.DotNetBar.Controls.TextBoxX();
          this.lblName = new DevComponents.DotNetBar.LabelX();
          this.txtCompany = new DevComponents.DotNetBar.Controls.TextBoxX();
          this.lblCompany = new DevComponents.DotNetBar.LabelX();
          this.lblIndustry = new DevComponents.DotNetBar.LabelX();
          this.txtJobTitle = new DevComponents.DotNetBar.Controls.TextBoxX();
          this.lblJobTitle = new DevComponents.DotNetBar.LabelX();
          this.txtCity = new DevComponents.DotNetBar.Controls.TextBoxX();
          this.lblCity = new DevComponents.DotNetBar.LabelX();
          this.lblCountry = new DevComponents.DotNetBar.LabelX();
          this.cmbIndustry = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
          this.cmbCountry = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
          this.panelEx = new DevComponents.DotNetBar.PanelEx();
          this.uceNewsletter = new DevComponents.DotNetBar.Controls.CheckBoxX();
          ((System.ComponentModel.ISupportInitialize)(this.cmbIndustry)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.cmbCountry)).BeginInit();
          this.panelEx.SuspendLayout();
          this.SuspendLayout();
          // 
          // lblEmail
          // 
          this.lblEmail.AccessibleDescription = null;
          this.lblEmail.AccessibleName = null;
          resources.ApplyResources(this.lblEmail, "lblEmail");
          this.lblEmail.BackgroundImage = null;
          this.lblEmail.CommandParameter = null;
          this.lblEmail.Font = null;
          this.lblEmail.Name = "lblEmail";
          this.lblEmail.TextAlignment = System.Drawing.StringAlignment.Far;
          // 
          // txtEmail
          // 
          this.txtEmail.AccessibleDescription = null;
          this.txtEmail.AccessibleName = null;
          resources.ApplyResources(this.txtEmail, "txtEmail");
          this.txtEmail.Border.Class = "TextBoxBorder";
          this.txtEmail.BackgroundImage = null;
          this.txtEmail.ButtonCustom.DisplayPosition = ((int)(resources.GetObject("txtEmail.ButtonCustom.DisplayPosition")));
          this.txtEmail.ButtonCustom.Image = null;
          this.txtEmail.ButtonCustom.Text = resources.GetString("txtEmail.ButtonCustom.Text");
          this.txtEmail.ButtonCustom2.DisplayPosition = ((int)(resources.GetObject("txtEmail.ButtonCustom2.DisplayPosition")));
          this.txtEmail.ButtonCustom2.Image = null;
          this.txtEmail.ButtonCustom2.Text = resources.GetString("txtEmail.ButtonCustom2.Text");
          this.txtEmail.Font = null;
          this.txtEmail.Name = "txtEmail";
          // 
          // txtPassword
          // 
          this.txtPassword.AccessibleDescription = null;
          this.txtPassword.AccessibleName = null;
          resources.ApplyResources(this.txtPassword, "txtPassword");
          this.txtPassword.Border.Class = "TextBoxBorder";
          this.txtPassword.BackgroundImage = null;
          this.txtPassword.ButtonCustom.DisplayPosition = ((int)(resources.GetObject("txtPassword.ButtonCustom.DisplayPosition")));
          this.txtPassword.ButtonCustom.Image = null;
          this.txtPassword.ButtonCustom.Text = resources.GetString("txtPassword.ButtonCustom.Text");
          this.txtPassword.ButtonCustom2.DisplayPosition = ((int)(resources.GetObject("txtPassword.ButtonCustom2.DisplayPosition")));
          this.txtPassword.ButtonCustom2.Image = null;
          this.txtPassword.ButtonCustom2.Text = resources.GetString("txtPassword.ButtonCustom2.Text");
          this.txtPassword.Name = "txtPassword";
          // 
          // lblPassword
          // 
          this.lblPassword.AccessibleDescription = null;
          this.lblPassword.AccessibleName = null;
          resources.ApplyResources(this.lblPassword, "lblPassword");
          this.lblPassword.BackgroundImage = null;
          this.lblPassword.CommandParameter = null;
          this.lblPassword.Font = null;
          this.lblPassword.Name = "lblPassword";
          this.lblPassword.TextAlignment = System.Drawing.StringAlignment.Far;
          // 
          // lblConfirmPassword
          // 
          this.lblConfirmPassword.AccessibleDescription = null;
          this.lblConfirmPassword.AccessibleName = null;
          resources.ApplyResources(this.lblConfirmPassword, "lblConfirmPassword");
          this.lblConfirmPassword.BackgroundImage = null;
          this.lblConfirmPassword.CommandParameter = null;
          this.lblConfirmPassword.Font = null;
          this.lblConfirmPassword.Name = "lblConfirmPassword";
          this.lblConfirmPassword.TextAlignment = System.Drawing.StringAlignment.Far;
          // 
          // txtConfirmPassword
          // 
          this.txtConfirmPassword.AccessibleDescription = null;
          this.txtConfirmPassword.AccessibleName = null;
          resources.ApplyResources(this.txtConfirmPassword, "txtConfirmPassword");
          this.txtConfirmPassword.Border.Class = "TextBoxBorder";
          this.txtConfirmPassword.BackgroundImage = null;
          this.txtConfirmPassword.ButtonCustom.DisplayPosition = ((int)(resources.GetObject("txtConfirmPassword.ButtonCustom.DisplayPosition")));
          this.txtConfirmPassword.ButtonCustom.Image = null;
          this.txtConfirmPassword.ButtonCustom.Text = resources.GetString("txtConfirmPassword.ButtonCustom.Text");
          this.txtConfirmPassword.ButtonCustom2.DisplayPosition = ((int)(resources.GetObject("txtConfirmPassword.ButtonCustom2.DisplayPosition")));
          this.txtConfirmPassword.ButtonCustom2.Image = null;
          this.txtConfirmPassword.ButtonCustom2.Text = resources.GetString("txtConfirmPassword.ButtonCustom2.Text");
          this.txtConfirmPassword.Name = "txtConfirmPassword";
          // 
          // txtName
          // 
          this.txtName.AccessibleDescription = null;
          this.txtName.AccessibleName = null;
          resources.ApplyResources(this.txtName, "txtName");
          this.txtName.Border.Class = "TextBoxBorder";
          this.txtName.BackgroundImage = null;
          this.txtName.ButtonCustom.DisplayPosition = ((int)(resources.GetObject("txtName.ButtonCustom.DisplayPosition")));
          this.txtName.ButtonCustom.Image = null;
          this.txtName.ButtonCustom.Text = resources.GetString("txtName.ButtonCustom.Text");
          this.txtName.ButtonCustom2.DisplayPosition = ((int)(resources.GetObject("txtName.ButtonCustom2.DisplayPosition")));
          this.txtName.ButtonCustom2.Image = null;
          this.txtName.ButtonCustom2.Text = resources.GetString("txtName.ButtonCustom2.Text");
          this.txtName.Font = null;
          this.txtName.Name = "txtName";
          // 
          // lblName
          // 
          this.lblName.AccessibleDescription = null;
          this.lblName.AccessibleName = null;
          resources.ApplyResources(this.lblName, "lblName");
          this.lblName.BackgroundImage = null;
          this.lblName.CommandParameter = null;
          this.lblName.Font = null;
          this.lblName.Name = "lblName";
          this.lblName.TextAlignment = System.Drawing.StringAlignment.Far;
          // 
          // txtCompany
          // 
          this.txtCompany.AccessibleDescription = null;
          this.txtCompany.AccessibleName = null;
          resources.ApplyResources(this.txtCompany, "txtCompany");
          this.txtCompany.Border.Class = "TextBoxBorder";
          this.txtCompany.BackgroundImage = null;
          this.txtCompany.ButtonCustom.DisplayPosition = ((int)(resources.GetObject("txtCompany.ButtonCustom.DisplayPosition")));
          this.txtCompany.ButtonCustom.Image = null;
          this.txtCompany.ButtonCustom.Text = resources.GetString("txtCompany.ButtonCustom.Text");
          this.txtCompany.ButtonCustom2.DisplayPosition = ((int)(resources.GetObject("txtCompany.ButtonCustom2.DisplayPosition")));
          this.txtCompany.ButtonCustom2.Image = null;
          this.txtCompany.ButtonCustom2.Text = resources.GetString("txtCompany.ButtonCustom2.Text");
          this.txtCompany.Font = null;
          this.txtCompany.Name = "txtCompany";
          // 
          // lblCompany
          // 
          this.lblCompany.AccessibleDescription = null;
          this.lblCompany.AccessibleName = null;
          resources.ApplyResources(this.lblCompany, "lblCompany");
          this.lblCompany.BackgroundImage = null;
          this.lblCompany.CommandParameter = null;
          this.lblCompany.Font = null;
          this.lblCompany.Name = "lblCompany";
          this.lblCompany.TextAlignment = System.Drawing.StringAlignment.Far;
          // 
          // lblIndustry
          // 
          this.lblIndustry.AccessibleDescription = null;
          this.lblIndustry.AccessibleName = null;
          resources.ApplyResources(this.lblIndustry, "lblIndustry");
          this.lblIndustry.BackgroundImage = null;
          this.lblIndustry.CommandParameter = null;
          this.lblIndustry.Font = null;
          this.lblIndustry.Name = "lblIndustry";
          this.lblIndustry.TextAlignment = System.Drawing.StringAlignment.Far;
          // 
          // txtJobTitle
          // 
          this.txtJobTitle.AccessibleDescription = null;
          this.txtJobTitle.AccessibleName = null;
          resources.ApplyResources(this.txtJobTitle, "txtJobTitle");
          this.txtJobTitle.Border.Class = "TextBoxBorder";
          this.txtJobTitle.BackgroundImage = null;
          this.txtJobTitle.ButtonCustom.DisplayPosition = ((int)(resources.GetObject("txtJobTitle.ButtonCustom.DisplayPosition")));
          this.txtJobTitle.ButtonCustom.Image = null;
          this.txtJobTitle.ButtonCustom.Text = resources.GetString("txtJobTitle.ButtonCustom.Text");
          this.txtJobTitle.ButtonCustom2.DisplayPosition = ((int)(resources.GetObject("txtJobTitle.ButtonCustom2.DisplayPosition")));
          this.txtJobTitle.ButtonCustom2.Image = null;
          this.txtJobTitle.ButtonCustom2.Text = resources.GetString("txtJobTitle.ButtonCustom2.Text");
          this.txtJobTitle.Font = null;
          this.txtJobTitle.Name = "txtJobTitle";
          // 
          // lblJobTitle
          // 
          this.lblJobTitle.AccessibleDescription = null;
          this.lblJobTitle.AccessibleName = null;
          resources.ApplyResources(this.lblJobTitle, "lblJobTitle");
          this.lblJobTitle.BackgroundImage = null;
          this.lblJobTitle.CommandParameter = null;
          this.lblJobTitle.Font = null;
          this.lblJobTitle.Name = "lblJobTitle";
          this.lblJobTitle.TextAlignment = System.Drawing.StringAlignment.Far;
          // 
          // txtCity
          // 
          this.txtCity.AccessibleDescription = null;
          this.txtCity.AccessibleName = null;
          resources.ApplyResources(this.txtCity, "txtCity");
          this.txtCity.Border.Class = "TextBoxBorder";
          this.txtCity.BackgroundImage = null;
          this.txtCity.ButtonCustom.DisplayPosition = ((int)(resources.GetObject("txtCity.ButtonCustom.DisplayPosition")));
          this.txtCity.ButtonCustom.Image = null;
          this.txtCity.ButtonCustom.Text = resources.GetString("txtCity.ButtonCustom.Text");
          this.txtCity.ButtonCustom2.DisplayPosition = ((int)(resources.GetObject("txtCity.ButtonCustom2.DisplayPosition")));
          this.txtCity.ButtonCustom2.Image = null;
          this.txtCity.ButtonCustom2.Text = resources.GetString("txtCity.ButtonCustom2.Text");
          this.txtCity.Font = null;
          this.txtCity.Name = "txtCity";
          // 
          // lblCity
          // 
          this.lblCity.AccessibleDescription = null;
          this.lblCity.AccessibleName = null;
          resources.ApplyResources(this.lblCity, "lblCity");
          this.lblCity.BackgroundImage = null;
          this.lblCity.CommandParameter = null;
          this.lblCity.Font = null;
          this.lblCity.Name = "lblCity";
          this.lblCity.TextAlignment = System.Drawing.StringAlignment.Far;
          // 
          // lblCountry
          // 
          this.lblCountry.AccessibleDescription = null;
          this.lblCountry.AccessibleName = null;
          resources.ApplyResources(this.lblCountry, "lblCountry");
          this.lblCountry.BackgroundImage = null;
          this.lblCountry.CommandParameter = null;
          this.lblCountry.Font = null;
          this.lblCountry.Name = "lblCountry";
          this.lblCountry.TextAlignment = System.Drawing.StringAlignment.Far;
          // 
          // cmbIndustry
          // 
          this.cmbIndustry.AccessibleDescription = null;
          this.cmbIndustry.AccessibleName = null;
          resources.ApplyResources(this.cmbIndustry, "cmbIndustry");
          this.cmbIndustry.BackgroundImage = null;
          this.cmbIndustry.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
          this.cmbIndustry.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
          this.cmbIndustry.Font = null;
          this.cmbIndustry.Name = "cmbIndustry";
          // 
          // cmbCountry
          // 
          this.cmbCountry.AccessibleDescription = null;
          this.cmbCountry.AccessibleName = null;
          resources.ApplyResources(this.cmbCountry, "cmbCountry");
          this.cmbCountry.BackgroundImage = null;
          this.cmbCountry.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
          this.cmbCountry.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
          this.cmbCountry.Font = null;
          this.cmbCountry.Name = "cmbCountry";
          // 
          // panelEx
          // 
          this.panelEx.AccessibleDescription = null;
          this.panelEx.AccessibleName = null;
          resources.ApplyResources(this.panelEx, "panelEx");
          this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
          this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
          this.panelEx.Controls.Add(this.uceNewsletter);
          this.panelEx.Controls.Add(this.lblEmail);
          this.panelEx.Controls.Add(this.txtEmail);
          this.panelEx.Controls.Add(this.cmbCountry);
          this.panelEx.Controls.Add(this.txtPassword);
          this.panelEx.Controls.Add(this.cmbIndustry);
          this.panelEx.Controls.Add(this.lblPassword);
          this.panelEx.Controls.Add(this.lblCountry);
          this.panelEx.Controls.Add(this.txtConfirmPassword);
          this.panelEx.Controls.Add(this.txtCity);
          this.panelEx.Controls.Add(this.lblConfirmPassword);
          this.panelEx.Controls.Add(this.lblCity);
          this.panelEx.Controls.Add(this.lblName);
          this.panelEx.Controls.Add(this.txtJobTitle);
          this.panelEx.Controls.Add(this.txtName);
          this.panelEx.Controls.Add(this.lblJobTitle);
          this.panelEx.Controls.Add(this.lblCompany);
          this.panelEx.Controls.Add(this.lblIndustry);
          this.panelEx.Controls.Add(this.txtCompany);
          this.panelEx.Font = null;
          this.panelEx.Name = "panelEx";
          this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
          this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
          this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
          this.panelEx.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
          this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
          this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
          this.panelEx.Style.GradientAngle = 90;
          // 
          // uceNewsletter
          // 
          this.uceNewsletter.AccessibleDescription = null;
          this.uceNewsletter.AccessibleName = null;
          resources.ApplyResources(this.uceNewsletter, "uceNewsletter");
          this.uceNewsletter.BackgroundImage = null;
          this.uceNewsletter.Checked = true;
          this.uceNewsletter.CheckState = System.Windows.Forms.CheckState.Checked;
          this.uceNewsletter.CheckValue = "Y";
          this.uceNewsletter.CommandParameter = null;
          this.uceNewsletter.Font = null;
          this.uceNewsletter.Name = "uceNewsletter";
          // 
          // Registration
          // 
          this.AccessibleDescription = null;
          this.AccessibleName = null;
          resources.ApplyResources(this, "$this");
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.BackgroundImage = null;
          this.Controls.Add(this.panelEx);
          this.Name = "Registration";
          ((System.ComponentModel.ISupportInitialize)(this.cmbIndustry)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.cmbCountry)).EndInit();
          this.panelEx.ResumeLayout(false);
          this.panelEx.PerformLayout();
          this.ResumeLayout(false);

        }

        #endregion
        
        private DevComponents.DotNetBar.LabelX lblEmail;
        private DevComponents.DotNetBar.Controls.TextBoxX txtEmail;
        private DevComponents.DotNetBar.Controls.TextBoxX txtPassword;
        private DevComponents.DotNetBar.LabelX lblPassword;
        private DevComponents.DotNetBar.LabelX lblConfirmPassword;
        private DevComponents.DotNetBar.Controls.TextBoxX txtConfirmPassword;
        private DevComponents.DotNetBar.Controls.TextBoxX txtName;
        private DevComponents.DotNetBar.LabelX lblName;
        private DevComponents.DotNetBar.Controls.TextBoxX txtCompany;
        private DevComponents.DotNetBar.LabelX lblCompany;
        private DevComponents.DotNetBar.LabelX lblIndustry;
        private DevComponents.DotNetBar.Controls.TextBoxX txtJobTitle;
        private DevComponents.DotNetBar.LabelX lblJobTitle;
        private DevComponents.DotNetBar.Controls.TextBoxX txtCity;
        private DevComponents.DotNetBar.LabelX lblCity;
        private DevComponents.DotNetBar.LabelX lblCountry;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cmbIndustry;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cmbCountry;
        private DevComponents.DotNetBar.PanelEx panelEx;
        private DevComponents.DotNetBar.Controls.CheckBoxX uceNewsletter;
    }
}
