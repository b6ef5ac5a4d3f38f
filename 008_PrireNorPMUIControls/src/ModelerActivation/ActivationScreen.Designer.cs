using PrireNor.PM.Resources;
namespace PrireNor.PM.UI.Controls.ModelerActivation
{
	partial class ActivationScreen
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivationScreen));
            this.lblActivationMessage = new DevComponents.DotNetBar.LabelX();
            this.txtProductKey = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.btnActivate = new DevComponents.DotNetBar.ButtonX();
            this.lblGetKey = new DevComponents.DotNetBar.LabelX();
            this.panActivation = new DevComponents.DotNetBar.PanelEx();
            this.lblActivationMessage2 = new DevComponents.DotNetBar.LabelX();
            this.panActivation.SuspendLayout();
            this.SuspendLayout();
            // lblActivationMessage
            resources.ApplyResources(this.lblActivationMessage, "lblActivationMessage");
            this.lblActivationMessage.BackgroundStyle.Class = "";
            this.lblActivationMessage.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblActivationMessage.CommandParameter = null;
            this.lblActivationMessage.Name = "lblActivationMessage";
            this.lblActivationMessage.WordWrap = true;
            this.lblActivationMessage.MarkupLinkClick += new DevComponents.DotNetBar.MarkupLinkClickEventHandler(this.lblActivationMessage_MarkupLinkClick);
            // txtProductKey
            resources.ApplyResources(this.txtProductKey, "txtProductKey");
            this.txtProductKey.Border.Class = "TextBoxBorder";
            this.txtProductKey.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtProductKey.ButtonCustom.DisplayPosition = ((int)(resources.GetObject("txtProductKey.ButtonCustom.DisplayPosition")));
            this.txtProductKey.ButtonCustom.Image = null;
            this.txtProductKey.ButtonCustom.Text = resources.GetString("txtProductKey.ButtonCustom.Text");
            this.txtProductKey.ButtonCustom2.DisplayPosition = ((int)(resources.GetObject("txtProductKey.ButtonCustom2.DisplayPosition")));
            this.txtProductKey.ButtonCustom2.Image = null;
            this.txtProductKey.ButtonCustom2.Text = resources.GetString("txtProductKey.ButtonCustom2.Text");
            this.txtProductKey.Name = "txtProductKey";
            // btnActivate
            resources.ApplyResources(this.btnActivate, "btnActivate");
            this.btnActivate.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnActivate.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnActivate.CommandParameter = null;
            this.btnActivate.Name = "btnActivate";
            this.btnActivate.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.btnActivate.Click += new System.EventHandler(this.btnActivate_Click);
            // lblGetKey
            resources.ApplyResources(this.lblGetKey, "lblGetKey");
            this.lblGetKey.BackgroundStyle.Class = "";
            this.lblGetKey.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblGetKey.CommandParameter = null;
            this.lblGetKey.Name = "lblGetKey";
            this.lblGetKey.MarkupLinkClick += new DevComponents.DotNetBar.MarkupLinkClickEventHandler(this.lblGetKey_MarkupLinkClick);
            // panActivation
            resources.ApplyResources(this.panActivation, "panActivation");
            this.panActivation.CanvasColor = System.Drawing.SystemColors.Control;
            this.panActivation.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.panActivation.Controls.Add(this.lblActivationMessage2);
            this.panActivation.Controls.Add(this.lblActivationMessage);
            this.panActivation.Controls.Add(this.txtProductKey);
            this.panActivation.Controls.Add(this.lblGetKey);
            this.panActivation.Controls.Add(this.btnActivate);
            this.panActivation.Name = "panActivation";
            this.panActivation.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panActivation.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panActivation.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panActivation.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panActivation.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panActivation.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panActivation.Style.GradientAngle = 90;
            // lblActivationMessage2
            resources.ApplyResources(this.lblActivationMessage2, "lblActivationMessage2");
            this.lblActivationMessage2.BackgroundStyle.Class = "";
            this.lblActivationMessage2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblActivationMessage2.CommandParameter = null;
            this.lblActivationMessage2.Name = "lblActivationMessage2";
            this.lblActivationMessage2.WordWrap = true;
            // ActivationScreen
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panActivation);
            this.Name = "ActivationScreen";
            this.panActivation.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		private DevComponents.DotNetBar.LabelX lblActivationMessage;
		private DevComponents.DotNetBar.Controls.TextBoxX txtProductKey;
		private DevComponents.DotNetBar.ButtonX btnActivate;
		private DevComponents.DotNetBar.LabelX lblGetKey;
		private DevComponents.DotNetBar.PanelEx panActivation;
		private DevComponents.DotNetBar.LabelX lblActivationMessage2;
	}
}
