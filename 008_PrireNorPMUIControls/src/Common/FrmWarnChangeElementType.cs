/*
 * Shows a modal Yes/No warning about changing an element's type, with a checkbox to suppress it
 * next time. The constructor that takes a shape type builds the form, inserts that type into the
 * localized message, and sets the localized title and button captions. When the form closes, a
 * Cancel result is turned into No and the checkbox state is copied into DontShowAgain. Callers
 * therefore read DialogResult and DontShowAgain only after ShowDialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PrireNor.PM.Resources.UI;
using PrireNor.PM.UI.Controls.Common;
using W= PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.UI.Controls.Properties;
using R=PrireNor.PM.Resources;

namespace PrireNor.PM.UI.Controls.Common
{
	public class FrmWarnChangeElementType : DevComponents.DotNetBar.Office2007Form
	{		
        private System.ComponentModel.IContainer components;

        private DevComponents.DotNetBar.LabelX lblInformation;
        private DevComponents.DotNetBar.ButtonX btnYes;
        private DevComponents.DotNetBar.ButtonX btnNo;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkDontShowAgain;
        private System.Windows.Forms.PictureBox pbImage;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmWarnChangeElementType));
            this.lblInformation = new DevComponents.DotNetBar.LabelX();
            this.btnYes = new DevComponents.DotNetBar.ButtonX();
            this.btnNo = new DevComponents.DotNetBar.ButtonX();
            this.chkDontShowAgain = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.pbImage = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.SuspendLayout();
            // 
            // lblInformation
            // 
            resources.ApplyResources(this.lblInformation, "lblInformation");
            this.lblInformation.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblInformation.Name = "lblInformation";
            this.lblInformation.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.lblInformation.WordWrap = true;
            // 
            // btnYes
            // 
            resources.ApplyResources(this.btnYes, "btnYes");
            this.btnYes.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnYes.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnYes.Name = "btnYes";
            this.btnYes.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            // 
            // btnNo
            // 
            resources.ApplyResources(this.btnNo, "btnNo");
            this.btnNo.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnNo.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnNo.Name = "btnNo";
            this.btnNo.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            // 
            // chkDontShowAgain
            // 
            resources.ApplyResources(this.chkDontShowAgain, "chkDontShowAgain");
            this.chkDontShowAgain.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkDontShowAgain.Name = "chkDontShowAgain";
            this.chkDontShowAgain.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            // 
            // pbImage
            // 
            resources.ApplyResources(this.pbImage, "pbImage");
            this.pbImage.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.SignWarning32;
            this.pbImage.Name = "pbImage";
            this.pbImage.TabStop = false;
            // 
            // FrmWarnChangeElementType
            // 
            this.AcceptButton = this.btnYes;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnNo;
            this.Controls.Add(this.pbImage);
            this.Controls.Add(this.chkDontShowAgain);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.btnYes);
            this.Controls.Add(this.lblInformation);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmWarnChangeElementType";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnFormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.ResumeLayout(false);

        }
		public FrmWarnChangeElementType()
		{
                InitializeComponent();
		}

        /// <summary>
        /// Chains to the parameterless constructor so the controls exist before their texts are
        /// set.
        /// </summary>
        public FrmWarnChangeElementType(string shapeType)
            : this()
        {
            // shapeType fills the placeholder in the localized format string.
            this.lblInformation.Text = String.Format(R.UI.Messages.WarnChangeElementType, shapeType);

            this.Text = R.UI.Messages.Warning;
            this.btnYes.Text = W.CaptionStrings.FrmMessageBox_Yes;
            this.btnNo.Text = W.CaptionStrings.FrmMessageBox_No;
        }

        /// <summary>
        /// Stays false until the form closes, because it is only assigned in OnFormClosed.
        /// </summary>
        public bool DontShowAgain { get; set; }

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.DialogResult == DialogResult.Cancel)
            {
                // When close form with X button, then dialogresult is "Cancel", so
                // We check this result and we set dialogresult = no
                this.DialogResult = DialogResult.No;
            }

            this.DontShowAgain = this.chkDontShowAgain.Checked;
        }
    }
}
