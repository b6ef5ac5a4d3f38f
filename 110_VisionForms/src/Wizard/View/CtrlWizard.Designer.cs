namespace Vision.Forms.Wizard.View
{
    partial class CtrlWizard
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtrlWizard));
            this.uiImageListSteps = new System.Windows.Forms.ImageList(this.components);
            this.uiPnlItemSteps = new DevComponents.DotNetBar.ItemPanel();
            this.uiLblItemStep1 = new DevComponents.DotNetBar.LabelItem();
            this.labelItem1 = new DevComponents.DotNetBar.LabelItem();
            this.uiPanel1 = new Vision.Forms.Controls.CTransparentPanel();
            this.uiPnlFill = new Vision.Forms.Controls.CTransparentPanel();
            this.uiPnlLeft = new Vision.Forms.Controls.CTransparentPanel();
            this.uiBackgroundImage = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.uiBtnNext = new DevComponents.DotNetBar.ButtonX();
            this.uiBtnCancel = new DevComponents.DotNetBar.ButtonX();
            this.uiBtnFinish = new DevComponents.DotNetBar.ButtonX();
            this.uiBtnBack = new DevComponents.DotNetBar.ButtonX();
            this.uiPnlButtonsInternal = new Vision.Forms.Controls.CTransparentPanel();
            this.uiPnlBack = new Vision.Forms.Controls.CTransparentPanel();
            this.uiPnlNext = new Vision.Forms.Controls.CTransparentPanel();
            this.uiPnlSummary = new Vision.Forms.Controls.CTransparentPanel();
            this.uiBtnSummary = new DevComponents.DotNetBar.ButtonX();
            this.uiPnlFinish = new Vision.Forms.Controls.CTransparentPanel();
            this.uiPnlCancel = new Vision.Forms.Controls.CTransparentPanel();
            this.uiPnlClose = new Vision.Forms.Controls.CTransparentPanel();
            this.uiBtnClose = new DevComponents.DotNetBar.ButtonX();
            this.uiPnlButtons = new Vision.Forms.Controls.CTransparentPanel();
            this.uiButtonsLimitator = new Vision.Forms.Controls.CTransparentGroupBox();
            this.uiPanel1.SuspendLayout();
            this.uiPnlLeft.SuspendLayout();
            this.uiPnlButtonsInternal.SuspendLayout();
            this.uiPnlBack.SuspendLayout();
            this.uiPnlNext.SuspendLayout();
            this.uiPnlSummary.SuspendLayout();
            this.uiPnlFinish.SuspendLayout();
            this.uiPnlCancel.SuspendLayout();
            this.uiPnlClose.SuspendLayout();
            this.uiPnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // uiImageListSteps
            // 
            this.uiImageListSteps.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("uiImageListSteps.ImageStream")));
            this.uiImageListSteps.TransparentColor = System.Drawing.Color.Transparent;
            this.uiImageListSteps.Images.SetKeyName(0, "visitedstep-use.png");
            this.uiImageListSteps.Images.SetKeyName(1, "activestep-use.png");
            this.uiImageListSteps.Images.SetKeyName(2, "currentstep-use.png");
            // 
            // uiPnlItemSteps
            // 
            this.uiPnlItemSteps.BackgroundStyle.BorderBottomWidth = 1;
            this.uiPnlItemSteps.BackgroundStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(157)))), ((int)(((byte)(185)))));
            this.uiPnlItemSteps.BackgroundStyle.BorderLeftWidth = 1;
            this.uiPnlItemSteps.BackgroundStyle.BorderRightWidth = 1;
            this.uiPnlItemSteps.BackgroundStyle.BorderTopWidth = 1;
            this.uiPnlItemSteps.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.uiPnlItemSteps.BackgroundStyle.PaddingBottom = 1;
            this.uiPnlItemSteps.BackgroundStyle.PaddingLeft = 1;
            this.uiPnlItemSteps.BackgroundStyle.PaddingRight = 1;
            this.uiPnlItemSteps.BackgroundStyle.PaddingTop = 1;
            this.uiPnlItemSteps.ContainerControlProcessDialogKey = true;
            resources.ApplyResources(this.uiPnlItemSteps, "uiPnlItemSteps");
            this.uiPnlItemSteps.Images = this.uiImageListSteps;
            this.uiPnlItemSteps.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.uiLblItemStep1,
            this.labelItem1});
            this.uiPnlItemSteps.ItemSpacing = 8;
            this.uiPnlItemSteps.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.uiPnlItemSteps.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.uiPnlItemSteps.MultiLine = true;
            this.uiPnlItemSteps.Name = "uiPnlItemSteps";
            this.uiPnlItemSteps.ResizeItemsToFit = false;
            // 
            // uiLblItemStep1
            // 
            this.uiLblItemStep1.ImageIndex = 0;
            this.uiLblItemStep1.Name = "uiLblItemStep1";
            resources.ApplyResources(this.uiLblItemStep1, "uiLblItemStep1");
            // 
            // labelItem1
            // 
            this.labelItem1.ImageIndex = 1;
            this.labelItem1.Name = "labelItem1";
            resources.ApplyResources(this.labelItem1, "labelItem1");
            // 
            // uiPanel1
            // 
            this.uiPanel1.Controls.Add(this.uiPnlFill);
            this.uiPanel1.Controls.Add(this.uiPnlLeft);
            resources.ApplyResources(this.uiPanel1, "uiPanel1");
            this.uiPanel1.Name = "uiPanel1";
            // 
            // uiPnlFill
            // 
            resources.ApplyResources(this.uiPnlFill, "uiPnlFill");
            this.uiPnlFill.Name = "uiPnlFill";
            // 
            // uiPnlLeft
            // 
            resources.ApplyResources(this.uiPnlLeft, "uiPnlLeft");
            this.uiPnlLeft.Controls.Add(this.uiPnlItemSteps);
            this.uiPnlLeft.Controls.Add(this.uiBackgroundImage);
            this.uiPnlLeft.Name = "uiPnlLeft";
            // 
            // uiBackgroundImage
            // 
            resources.ApplyResources(this.uiBackgroundImage, "uiBackgroundImage");
            this.uiBackgroundImage.BorderShadowColor = System.Drawing.Color.Empty;
            this.uiBackgroundImage.Image = resources.GetObject("uiBackgroundImage.Image");
            this.uiBackgroundImage.MaximumSize = new System.Drawing.Size(128, 128);
            this.uiBackgroundImage.MinimumSize = new System.Drawing.Size(128, 128);
            this.uiBackgroundImage.Name = "uiBackgroundImage";
            // 
            // uiBtnNext
            // 
            this.uiBtnNext.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.uiBtnNext.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            resources.ApplyResources(this.uiBtnNext, "uiBtnNext");
            this.uiBtnNext.Name = "uiBtnNext";
            this.uiBtnNext.Click += new System.EventHandler(this.BtnNext_Click);
            // 
            // uiBtnCancel
            // 
            this.uiBtnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.uiBtnCancel.CausesValidation = false;
            this.uiBtnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            resources.ApplyResources(this.uiBtnCancel, "uiBtnCancel");
            this.uiBtnCancel.Name = "uiBtnCancel";
            this.uiBtnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // uiBtnFinish
            // 
            this.uiBtnFinish.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.uiBtnFinish.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            resources.ApplyResources(this.uiBtnFinish, "uiBtnFinish");
            this.uiBtnFinish.Name = "uiBtnFinish";
            this.uiBtnFinish.Click += new System.EventHandler(this.BtnFinish_Click);
            // 
            // uiBtnBack
            // 
            this.uiBtnBack.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.uiBtnBack.CausesValidation = false;
            this.uiBtnBack.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            resources.ApplyResources(this.uiBtnBack, "uiBtnBack");
            this.uiBtnBack.Name = "uiBtnBack";
            this.uiBtnBack.Click += new System.EventHandler(this.BtnBack_Click);
            // 
            // uiPnlButtonsInternal
            // 
            this.uiPnlButtonsInternal.Controls.Add(this.uiPnlBack);
            this.uiPnlButtonsInternal.Controls.Add(this.uiPnlNext);
            this.uiPnlButtonsInternal.Controls.Add(this.uiPnlSummary);
            this.uiPnlButtonsInternal.Controls.Add(this.uiPnlFinish);
            this.uiPnlButtonsInternal.Controls.Add(this.uiPnlCancel);
            this.uiPnlButtonsInternal.Controls.Add(this.uiPnlClose);
            resources.ApplyResources(this.uiPnlButtonsInternal, "uiPnlButtonsInternal");
            this.uiPnlButtonsInternal.Name = "uiPnlButtonsInternal";
            // 
            // uiPnlBack
            // 
            resources.ApplyResources(this.uiPnlBack, "uiPnlBack");
            this.uiPnlBack.Controls.Add(this.uiBtnBack);
            this.uiPnlBack.Name = "uiPnlBack";
            // 
            // uiPnlNext
            // 
            this.uiPnlNext.Controls.Add(this.uiBtnNext);
            resources.ApplyResources(this.uiPnlNext, "uiPnlNext");
            this.uiPnlNext.Name = "uiPnlNext";
            // 
            // uiPnlSummary
            // 
            resources.ApplyResources(this.uiPnlSummary, "uiPnlSummary");
            this.uiPnlSummary.Controls.Add(this.uiBtnSummary);
            this.uiPnlSummary.Name = "uiPnlSummary";
            // 
            // uiBtnSummary
            // 
            this.uiBtnSummary.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.uiBtnSummary.CausesValidation = false;
            this.uiBtnSummary.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            resources.ApplyResources(this.uiBtnSummary, "uiBtnSummary");
            this.uiBtnSummary.Name = "uiBtnSummary";
            this.uiBtnSummary.Click += new System.EventHandler(this.BtnSummary_Click);
            // 
            // uiPnlFinish
            // 
            resources.ApplyResources(this.uiPnlFinish, "uiPnlFinish");
            this.uiPnlFinish.Controls.Add(this.uiBtnFinish);
            this.uiPnlFinish.Name = "uiPnlFinish";
            // 
            // uiPnlCancel
            // 
            resources.ApplyResources(this.uiPnlCancel, "uiPnlCancel");
            this.uiPnlCancel.Controls.Add(this.uiBtnCancel);
            this.uiPnlCancel.Name = "uiPnlCancel";
            // 
            // uiPnlClose
            // 
            resources.ApplyResources(this.uiPnlClose, "uiPnlClose");
            this.uiPnlClose.Controls.Add(this.uiBtnClose);
            this.uiPnlClose.Name = "uiPnlClose";
            // 
            // uiBtnClose
            // 
            this.uiBtnClose.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.uiBtnClose.CausesValidation = false;
            this.uiBtnClose.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            resources.ApplyResources(this.uiBtnClose, "uiBtnClose");
            this.uiBtnClose.Name = "uiBtnClose";
            this.uiBtnClose.Click += new System.EventHandler(this.BtnClose_Click);
            // 
            // uiPnlButtons
            // 
            this.uiPnlButtons.Controls.Add(this.uiPnlButtonsInternal);
            this.uiPnlButtons.Controls.Add(this.uiButtonsLimitator);
            resources.ApplyResources(this.uiPnlButtons, "uiPnlButtons");
            this.uiPnlButtons.Name = "uiPnlButtons";
            // 
            // uiButtonsLimitator
            // 
            resources.ApplyResources(this.uiButtonsLimitator, "uiButtonsLimitator");
            this.uiButtonsLimitator.Name = "uiButtonsLimitator";
            this.uiButtonsLimitator.TabStop = false;
            // 
            // CtrlWizard
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.uiPanel1);
            this.Controls.Add(this.uiPnlButtons);
            this.DoubleBuffered = true;
            this.Name = "CtrlWizard";
            this.Load += new System.EventHandler(this.CtrlWizard_Load);
            this.uiPanel1.ResumeLayout(false);
            this.uiPnlLeft.ResumeLayout(false);
            this.uiPnlLeft.PerformLayout();
            this.uiPnlButtonsInternal.ResumeLayout(false);
            this.uiPnlBack.ResumeLayout(false);
            this.uiPnlNext.ResumeLayout(false);
            this.uiPnlSummary.ResumeLayout(false);
            this.uiPnlFinish.ResumeLayout(false);
            this.uiPnlCancel.ResumeLayout(false);
            this.uiPnlClose.ResumeLayout(false);
            this.uiPnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private DevComponents.DotNetBar.ButtonX uiBtnNext;
        private DevComponents.DotNetBar.ButtonX uiBtnCancel;
        private DevComponents.DotNetBar.ButtonX uiBtnFinish;
        private DevComponents.DotNetBar.ButtonX uiBtnBack;
        private Vision.Forms.Controls.CTransparentPanel uiPnlButtonsInternal;
        private Vision.Forms.Controls.CTransparentPanel uiPnlButtons;
        private Vision.Forms.Controls.CTransparentGroupBox uiButtonsLimitator;
        private Vision.Forms.Controls.CTransparentPanel uiPnlFill;
        private System.Windows.Forms.ImageList uiImageListSteps;
        private Vision.Forms.Controls.CTransparentPanel uiPnlLeft;
        private Vision.Forms.Controls.CTransparentPanel uiPanel1;
        private Vision.Forms.Controls.CTransparentPanel uiPnlNext;
        private Vision.Forms.Controls.CTransparentPanel uiPnlFinish;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox uiBackgroundImage;
        private Vision.Forms.Controls.CTransparentPanel uiPnlBack;
        private Vision.Forms.Controls.CTransparentPanel uiPnlCancel;
        private Vision.Forms.Controls.CTransparentPanel uiPnlSummary;
        private DevComponents.DotNetBar.ButtonX uiBtnSummary;
        private Vision.Forms.Controls.CTransparentPanel uiPnlClose;
        private DevComponents.DotNetBar.ButtonX uiBtnClose;
        private DevComponents.DotNetBar.LabelItem labelItem1;
        public DevComponents.DotNetBar.ItemPanel uiPnlItemSteps;
        private DevComponents.DotNetBar.LabelItem uiLblItemStep1;
    }
}
