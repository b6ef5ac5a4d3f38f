/*
 * Hosts a step wizard in a fixed-size dialog: a CtrlWizard fills the form, a collapsible
 * CtrlDialogPanel above it shows the current page's extra information, and a help icon sits at the
 * bottom left. Most properties and the step methods forward straight to the wizard control. The
 * constructor that takes a controller has the controller and the wizard control each initialize
 * against the other, and it hooks page changes. A 1×1 button is the form's CancelButton, so Escape
 * asks for confirmation, and a flag shared with FormClosing stops the close when the user
 * declines. Dispose releases the controller's steps and current page.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Vision.Forms.Wizard.View;
using Vision.Forms.Wizard.Controller;
using Vision.Util.String;
using Prirenor.UtilCommon;

namespace Vision.Forms.Wizard
{
    public class HelpFormWizard : HelpForm
    {
        #region Variables

        /// <summary>
        /// Set when Escape or the cancel button starts a cancel, and still true afterwards only if
        /// the user declined the confirmation. FormClosing reads it to refuse that one close and
        /// then clears it.
        /// </summary>
        private bool _isESCPressed;
        /// <summary>
        /// Stays null when the parameterless constructor is used, which Dispose allows for.
        /// </summary>
        protected IWizardController _controller;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the Wizard control.
        /// </summary>
        [Browsable(false)]
        [Category("Wizard")]
        public CtrlWizard WizardControl
        {
            get { return ctrlWizard; }
        }

        [Category("Wizard")]
        [Browsable(false)]
        public Controls.CtrlDialogPanel MoreInfo
        {
            get { return pnlDialogMoreInfo; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual IWizardController Controller
        {
            // Hidden from designer serialization, so the designer never writes it into
            // InitializeComponent; it is only assigned by the controller constructor.
            get { return _controller; }
        }

        [Browsable(true), Category("Wizard")]
        public bool EnabledBack
        {
            // Each of these wizard properties forwards to ctrlWizard, so they work only after
            // InitializeComponent has created it; the form keeps no state of its own for them.
            get { return ctrlWizard.EnabledBack; }
            set { ctrlWizard.EnabledBack = value; }
        }

        [Browsable(true), Category("Wizard")]
        public bool EnabledCancel
        {
            get { return ctrlWizard.EnabledCancel; }
            set { ctrlWizard.EnabledCancel = value; }
        }

        [Browsable(true), Category("Wizard")]
        public bool EnabledSummary
        {
            get { return ctrlWizard.EnabledSummary; }
            set { ctrlWizard.EnabledSummary = value; }
        }

        [Browsable(true), Category("Wizard")]
        public bool EnabledClose
        {
            get { return ctrlWizard.EnabledClose; }
            set { ctrlWizard.EnabledClose = value; }
        }

        [Browsable(true), Category("Wizard")]
        public bool EnabledFinish
        {
            get { return ctrlWizard.EnabledFinish; }
            set { ctrlWizard.EnabledFinish = value; }
        }

        [Browsable(true), Category("Wizard")]
        public bool EnabledNext
        {
            get { return ctrlWizard.EnabledNext; }
            set { ctrlWizard.EnabledNext = value; }
        }

        [Browsable(true), Category("Wizard")]
        public bool VisibledBack
        {
            get { return this.ctrlWizard.VisibleBack; }
            set { ctrlWizard.VisibleBack = value; }
        }

        [Browsable(true), Category("Wizard")]
        public bool VisibleNext
        {
            get { return ctrlWizard.VisibleNext; }
            set { ctrlWizard.VisibleNext = value; }
        }

        [Browsable(true), Category("Wizard")]
        public bool VisibleFinish
        {
            get { return ctrlWizard.VisibleFinish; }
            set { ctrlWizard.VisibleFinish = value; }
        }

        [Browsable(true), Category("Wizard")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowSteps
        {
            get { return this.ctrlWizard.ShowSteps; }
            set { this.ctrlWizard.ShowSteps = value; }
        }

        [Browsable(true), Category("Wizard")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)]
        public bool ShowLeftPanel
        {
            // DefaultValue(true) makes the designer write this property only when it is false.
            get { return this.ctrlWizard.ShowLeftPanel; }
            set { this.ctrlWizard.ShowLeftPanel = value; }
        }

        [Browsable(true), Category("Wizard")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowButtons
        {
            get
            {
                return this.ctrlWizard.ShowButtons;
            }
            set
            {
                this.ctrlWizard.ShowButtons = value;
            }
        }

        [Browsable(true), Category("Wizard")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowPanelButtons
        {
            get { return this.ctrlWizard.ShowPanelButtons; }
            set { this.ctrlWizard.ShowPanelButtons = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor to allow correct navigation at design time.
        /// </summary>
        public HelpFormWizard()
            : base()
        {
            // Leaves _controller null and hooks neither page changes nor the more-info panel
            // events, so this form never fills the more-info panel or changes its visibility.
            InitializeComponent();
        }

        /// <summary>
        /// wizard constructor.
        /// </summary>
        /// <param name="controller">controller</param>
        public HelpFormWizard(IWizardController controller)
            : base()
        {
            InitializeComponent();
            this._controller = controller;
            // The controller is initialized with this form before ctrlWizard.Initialize receives
            // the same controller below, so the controller already knows the form when the wizard
            // control starts using it.
            this._controller.Initialize(this);

            pnlDialogMoreInfo.Expanded += new EventHandler(pnlDialogMoreInfo_Expanded);
            pnlDialogMoreInfo.Collapsed += new EventHandler(pnlDialogMoreInfo_Collapsed);

            // Page changes drive ShowHidePanel, which decides for each page whether the more-info
            // panel is visible.
            ctrlWizard.PageChangedInternal += new EventHandler<PageChangeEventArgs>(this.CtrlWizard_PageChanged);
            ctrlWizard.Initialize(controller);
            this.SetStyle(ControlStyles.UserPaint, true);
        }

        #endregion

        #region Events Methods

        private void HelpFormWizard_Load(object sender, EventArgs e)
        {
            this.pnlDialogMoreInfo.AdjustToParent();
            // Puts the icon 5 px from the left with its bottom 4 px above the client bottom: with
            // the designer height of 447 and an icon height of 22, y = 447 - 26 = 421.
            // BringToFront keeps it above ctrlWizard, which fills the same area.
            this.pboxHelp.Location = new System.Drawing.Point(5, ClientSize.Height - (pboxHelp.Height + 4));
            this.pboxHelp.BringToFront();
        }

        private void btnFormCancel_Click(object sender, EventArgs e)
        {
            // The flag is raised before the question so that, if the user answers No, FormClosing
            // refuses the close started by this button's Cancel DialogResult.
            _isESCPressed = true;

            if(DialogResult.Yes == MessageBoxVision.Show(CResources.GetResourceString("HelpFrmWizard_MsgEsc", "Are you sure? All the input data will be lost"),
                CResources.GetResourceString("HelpFrmWizard_TitleEsc", "Do you want to exit from this wizard?"), MessageBoxButtons.YesNo))             
            {
                // On Yes the flag is cleared first so FormClosing lets the form close, and the
                // wizard's own cancel handling runs.
                _isESCPressed = false;
                ctrlWizard.BtnCancel_Click(sender, e);
            }
        }

        private void pboxHelp_Click(object sender, EventArgs e)
        {
            // Uses the runtime type's full name, so each derived wizard form asks for its own help
            // topic rather than this base class's.
            String sToShow = this.GetType().FullName;
            ShowDynamicHelp(sToShow);
        }

        private void pnlDialogMoreInfo_Expanded(object sender, EventArgs e)
        {
            if (this.ctrlWizard != null && this.ctrlWizard.PanelMoreInfo != null)
            {
                // A page whose more-info panel has child controls gets that panel moved into the
                // dialog's contents area. Otherwise the contents are emptied and the panel's Text
                // becomes the caption.
                if (ctrlWizard.PanelMoreInfo.Controls.Count > 0)
                {
                    this.pnlDialogMoreInfo.ContentsPanel.Controls.Clear();
                    // Adding the page's panel to this Controls collection takes it out of its
                    // previous parent.
                    this.pnlDialogMoreInfo.ContentsPanel.Controls.Add(this.ctrlWizard.PanelMoreInfo);
                }
                else
                {
                    this.pnlDialogMoreInfo.ContentsPanel.Controls.Clear();
                    this.pnlDialogMoreInfo.Caption = this.ctrlWizard.PanelMoreInfo.Text;
                }
            }
        }

        private void pnlDialogMoreInfo_Collapsed(object sender, EventArgs e)
        {
        }

        private void CtrlWizard_PageChanged(object sender, PageChangeEventArgs e)
        {
            ShowHidePanel();
        }

        private void ShowHidePanel()
        {
            if (this.ctrlWizard != null && this.ctrlWizard.PanelMoreInfo != null)
            {
                // The placeholder text is blanked so it never counts as content. Example: a page
                // panel with no child controls and only this placeholder ends with empty Text, so
                // the more-info panel is hidden; one with a single child control stays visible
                // whatever its text.
                if (this.ctrlWizard.PanelMoreInfo.Text == "Add to this panel 'More Info' for the page")
                {
                    this.ctrlWizard.PanelMoreInfo.Text = string.Empty;
                }
                this.MoreInfo.Visible = this.ctrlWizard.PanelMoreInfo.Controls.Count > 0 || this.ctrlWizard.PanelMoreInfo.Text != string.Empty;
            }
        }

        private void HelpFormWizard_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Refuses this close only while a declined confirmation is pending. Resetting
            // afterwards means a later close, such as another Escape answered Yes, is judged
            // afresh.
            e.Cancel = _isESCPressed;
            _isESCPressed = false;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds the step.
        /// </summary>
        /// <param name="oPage">The o page.</param>
        public void AddStep(CtrlWizardPage oPage)
        {
            // Only the page's Key reaches ctrlWizard, with a null custom name.
            this.ctrlWizard.AddStep(oPage.Key, null);
        }

        /// <summary>
        /// Adds the step.
        /// </summary>
        /// <param name="oPage">The o page.</param>
        public void AddStep(CtrlWizardPage oPage, string customName)
        {
            this.ctrlWizard.AddStep(oPage.Key, customName);
        }

        /// <summary>
        /// Remove step to wizard
        /// </summary>
        /// <param name="oPage">page to remove</param>
        public void RemoveStep(CtrlWizardPage oPage)
        {
            // Removal also goes by Key, so a different page object with the same Key removes the
            // same step.
            this.ctrlWizard.RemoveStep(oPage.Key);
        }

        /// <summary>
        /// Adds the step.
        /// </summary>
        /// <param name="key">The key.</param>
        public void AddStep(string key)
        {
            this.ctrlWizard.AddStep(key, null);
        }

        /// <summary>
        /// Adds the step.
        /// </summary>
        /// <param name="key">The key.</param>
        public void AddStep(string key, string customName)
        {
            this.ctrlWizard.AddStep(key, customName);
        }

        /// <summary>
        /// Remove step to wizard
        /// </summary>
        /// <param name="key">key of the page to remove</param>
        public void RemoveStep(string key)
        {
            this.ctrlWizard.RemoveStep(key);
        }

        public void RemoveAllSteps()
        {
            this.ctrlWizard.RemoveAllSteps();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Steps are disposed and history cleared before the current step view is disposed
                // separately.
                if (this._controller != null)
                {
                    _controller.DisposeSteps();
                    _controller.ClearHistory();
                    // The current step view must be a CtrlWizardPage here, since the cast through
                    // object throws otherwise.
                    if (this._controller.CurrentStepView != null)
                        ((CtrlWizardPage)(object)_controller.CurrentStepView).Dispose();
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Protected so derived forms can reach the wizard control, the more-info panel, the cancel
        /// button and the help icon directly.
        /// </summary>
        protected CtrlWizard ctrlWizard;
        protected Vision.Forms.Controls.CtrlDialogPanel pnlDialogMoreInfo;
        protected System.Windows.Forms.Button btnFormCancel;
        protected System.Windows.Forms.PictureBox pboxHelp;

        /// <summary>
        /// Docking is laid out from the last added control backward, so pnlDialogMoreInfo, added
        /// after ctrlWizard, takes its 10 px strip at the top first and ctrlWizard fills the rest.
        /// btnFormCancel is 1×1 at the top left and serves only as the form's CancelButton, so
        /// Escape clicks it.
        /// </summary>
        protected void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HelpFormWizard));
            this.ctrlWizard = new Vision.Forms.Wizard.View.CtrlWizard();
            this.btnFormCancel = new System.Windows.Forms.Button();
            this.pnlDialogMoreInfo = new Vision.Forms.Controls.CtrlDialogPanel();
            this.pboxHelp = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pboxHelp)).BeginInit();
            this.SuspendLayout();
            // 
            // ctrlWizard
            // 
            this.ctrlWizard.AutoScroll = true;
            this.ctrlWizard.BackColor = System.Drawing.Color.Transparent;
            this.ctrlWizard.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ctrlWizard.BackgroundImageWizard = null;
            this.ctrlWizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctrlWizard.EnabledBack = true;
            this.ctrlWizard.EnabledCancel = true;
            this.ctrlWizard.EnabledFinish = true;
            this.ctrlWizard.EnabledNext = true;
            this.ctrlWizard.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.ctrlWizard.Location = new System.Drawing.Point(0, 10);
            this.ctrlWizard.Name = "ctrlWizard";
            this.ctrlWizard.ShowButtons = true;
            this.ctrlWizard.ShowPanelButtons = true;
            this.ctrlWizard.ShowSteps = false;
            this.ctrlWizard.Size = new System.Drawing.Size(692, 437);
            this.ctrlWizard.TabIndex = 7;
            // 
            // btnFormCancel
            // 
            this.btnFormCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnFormCancel.Location = new System.Drawing.Point(0, 0);
            this.btnFormCancel.Name = "btnFormCancel";
            this.btnFormCancel.Size = new System.Drawing.Size(1, 1);
            this.btnFormCancel.TabIndex = 8;
            this.btnFormCancel.Text = "CancelButton";
            this.btnFormCancel.UseVisualStyleBackColor = true;
            this.btnFormCancel.Click += new System.EventHandler(this.btnFormCancel_Click);
            // 
            // pnlDialogMoreInfo
            // 
            this.pnlDialogMoreInfo.BackColor = System.Drawing.Color.Transparent;
            this.pnlDialogMoreInfo.Caption = resources.GetString("pnlDialogMoreInfo.Caption");
            this.pnlDialogMoreInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlDialogMoreInfo.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlDialogMoreInfo.Location = new System.Drawing.Point(0, 0);
            this.pnlDialogMoreInfo.Name = "pnlDialogMoreInfo";
            this.pnlDialogMoreInfo.Size = new System.Drawing.Size(692, 10);
            this.pnlDialogMoreInfo.TabIndex = 9;
            this.pnlDialogMoreInfo.Title = "Dialog Title";
            // 
            // pboxHelp
            // 
            this.pboxHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pboxHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pboxHelp.Image = ((System.Drawing.Image)(resources.GetObject("pboxHelp.Image")));
            this.pboxHelp.Location = new System.Drawing.Point(2, 421);
            this.pboxHelp.Name = "pboxHelp";
            this.pboxHelp.Size = new System.Drawing.Size(23, 22);
            this.pboxHelp.TabIndex = 17;
            this.pboxHelp.TabStop = false;
            this.pboxHelp.Click += new System.EventHandler(this.pboxHelp_Click);
            // 
            // HelpFormWizard
            // 
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.CancelButton = this.btnFormCancel;
            this.ClientSize = new System.Drawing.Size(692, 447);
            this.Controls.Add(this.pboxHelp);
            this.Controls.Add(this.ctrlWizard);
            this.Controls.Add(this.pnlDialogMoreInfo);
            this.Controls.Add(this.btnFormCancel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HelpFormWizard";
            this.Load += new System.EventHandler(this.HelpFormWizard_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HelpFormWizard_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pboxHelp)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
