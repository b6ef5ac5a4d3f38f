/*
 * Share-model wizard dialog built on HelpFormWizard. Each constructor runs the designer setup,
 * disables closing, stores a ShareModelWizardController and then applies localized title and
 * button captions through InitializeWizard. On load, the help picture box and the help icon are
 * hidden.
 */
using PrireNor.PM.Resources.UI.Controls;
using Vision.Forms.Wizard;

namespace PrireNor.PM.UI.Controls.Collaboration.Wizards.ShareModelWizard
{
    public class FrmShareModelWizard : HelpFormWizard
    {
        #region Variables

        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructors

        public FrmShareModelWizard()
        {
            InitializeComponent();
            // Set after InitializeComponent, which turns EnabledClose on; reversing the order
            // would leave closing enabled.
            EnabledClose = false;
            ShareModelController = new ShareModelWizardController();
            // Unlike the other constructor, this one never calls Initialize(this); the new
            // controller is only stored in ShareModelController and the inherited _controller.
            _controller = ShareModelController;
            InitializeWizard();
        }

        public FrmShareModelWizard(ShareModelWizardController controller)
            : base(controller)
        {
            InitializeComponent();

            EnabledClose = false;
            ShareModelController = controller;
            ShareModelController.Initialize(this);
            InitializeWizard();
        }

        #endregion

        #region Properties

        public ShareModelWizardController ShareModelController { get; private set; }

        #endregion

        #region Methods

        public virtual void InitializeWizard()
        {
            // Overwrites the designer's literal title and button texts, so this must run after
            // InitializeComponent.
            Text = CaptionStrings.ShareModel;

            ctrlWizard.BackButtonText = CaptionStrings.Wizard_BacklButton;
            ctrlWizard.CancelButtonText = CaptionStrings.Wizard_CancelButton;
            ctrlWizard.NextButtonText = CaptionStrings.Wizard_NextButton;
            ctrlWizard.FinishButtonText = CaptionStrings.Wizard_FinishButton;
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmShareModelWizard));
            ((System.ComponentModel.ISupportInitialize)(pboxHelp)).BeginInit();
            SuspendLayout();
            // 
            // ctrlWizard
            // 
            ctrlWizard.BackgroundImageWizard = PrireNor.PM.UI.Controls.Properties.Resources.ShareModel128;
            ctrlWizard.EnabledBack = false;
            ctrlWizard.EnabledClose = true;
            ctrlWizard.EnabledNext = false;
            ctrlWizard.Location = new System.Drawing.Point(0, 0);
            ctrlWizard.Size = new System.Drawing.Size(692, 447);
            ctrlWizard.VisibleBack = true;
            ctrlWizard.VisibleFinish = true;
            ctrlWizard.VisibleNext = true;
            // 
            // pnlDialogMoreInfo
            // 
            pnlDialogMoreInfo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            pnlDialogMoreInfo.Dock = System.Windows.Forms.DockStyle.None;
            pnlDialogMoreInfo.Location = new System.Drawing.Point(20, 0);
            pnlDialogMoreInfo.Size = new System.Drawing.Size(658, 10);
            // 
            // pboxHelp
            // 
            pboxHelp.Location = new System.Drawing.Point(5, 421);
            // 
            // FrmShareModelWizard
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(692, 447);
            DoubleBuffered = true;
            EnabledBack = false;
            EnabledClose = true;
            EnabledNext = false;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Name = "FrmShareModelWizard";
            Text = "Share Model";
            VisibledBack = true;
            VisibleFinish = true;
            VisibleNext = true;
            ((System.ComponentModel.ISupportInitialize)(pboxHelp)).EndInit();
            ResumeLayout(false);
        }

        #endregion

        #region Events

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            // Hidden only after base.OnLoad has run.
            pboxHelp.Visible = false;
            IsHelpIconVisible = false;
        }

        #endregion
    }
}
