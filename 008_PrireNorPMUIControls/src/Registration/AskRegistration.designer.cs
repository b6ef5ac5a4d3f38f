namespace PrireNor.PM.UI.Controls.Registration
{
    partial class AskRegistration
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
            if ( disposing && (components != null) )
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AskRegistration));
            this.pnlBackground = new DevComponents.DotNetBar.PanelEx();
            this.rbtnRegisterLater = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.rbtnRegisterNow = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.rbtnRegistered = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.ucmbOptions = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.ultraPictureBox = new System.Windows.Forms.PictureBox();
            this.pnlBackground.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ucmbOptions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlBackground
            // 
            this.pnlBackground.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlBackground.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.pnlBackground.Controls.Add(this.rbtnRegisterLater);
            this.pnlBackground.Controls.Add(this.rbtnRegisterNow);
            this.pnlBackground.Controls.Add(this.rbtnRegistered);
            this.pnlBackground.Controls.Add(this.ucmbOptions);
            this.pnlBackground.Controls.Add(this.ultraPictureBox);
            resources.ApplyResources(this.pnlBackground, "pnlBackground");
            this.pnlBackground.Name = "pnlBackground";
            this.pnlBackground.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlBackground.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlBackground.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.pnlBackground.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.Absolute;
            this.pnlBackground.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlBackground.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlBackground.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlBackground.Style.GradientAngle = 90;
            // 
            // rbtnRegisterLater
            // 
            resources.ApplyResources(this.rbtnRegisterLater, "rbtnRegisterLater");
            // 
            // 
            // 
            this.rbtnRegisterLater.BackgroundStyle.Class = "";
            this.rbtnRegisterLater.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.rbtnRegisterLater.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.rbtnRegisterLater.Name = "rbtnRegisterLater";
            this.rbtnRegisterLater.TextColor = System.Drawing.Color.SteelBlue;
            this.rbtnRegisterLater.CheckedChanged += new System.EventHandler(this.rbtnRegisterLater_CheckedChanged);
            // 
            // rbtnRegisterNow
            // 
            resources.ApplyResources(this.rbtnRegisterNow, "rbtnRegisterNow");
            // 
            // 
            // 
            this.rbtnRegisterNow.BackgroundStyle.Class = "";
            this.rbtnRegisterNow.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.rbtnRegisterNow.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.rbtnRegisterNow.Checked = true;
            this.rbtnRegisterNow.CheckState = System.Windows.Forms.CheckState.Checked;
            this.rbtnRegisterNow.CheckValue = "Y";
            this.rbtnRegisterNow.Name = "rbtnRegisterNow";
            this.rbtnRegisterNow.TextColor = System.Drawing.Color.SteelBlue;
            // 
            // rbtnRegistered
            // 
            resources.ApplyResources(this.rbtnRegistered, "rbtnRegistered");
            // 
            // 
            // 
            this.rbtnRegistered.BackgroundStyle.Class = "";
            this.rbtnRegistered.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.rbtnRegistered.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.rbtnRegistered.Name = "rbtnRegistered";
            this.rbtnRegistered.TextColor = System.Drawing.Color.SteelBlue;
            // 
            // ucmbOptions
            // 
            resources.ApplyResources(this.ucmbOptions, "ucmbOptions");
            this.ucmbOptions.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.ucmbOptions.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.ucmbOptions.Name = "ucmbOptions";
            // 
            // ultraPictureBox
            // 
            resources.ApplyResources(this.ultraPictureBox, "ultraPictureBox");
            this.ultraPictureBox.Name = "ultraPictureBox";
            this.ultraPictureBox.TabStop = false;
            // 
            // AskRegistration
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlBackground);
            this.Name = "AskRegistration";
            this.pnlBackground.ResumeLayout(false);
            this.pnlBackground.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ucmbOptions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraPictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx pnlBackground;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor ucmbOptions;
        private DevComponents.DotNetBar.Controls.CheckBoxX rbtnRegisterLater;
        private DevComponents.DotNetBar.Controls.CheckBoxX rbtnRegisterNow;
        private DevComponents.DotNetBar.Controls.CheckBoxX rbtnRegistered;
        private System.Windows.Forms.PictureBox ultraPictureBox;
    }
}
