/*
 * Hosts a series of wizard pages in one fill panel, showing the current one, with Back, Next,
 * Finish and Cancel buttons and a side list of step labels. Pages sit in an ordered list; on load
 * they are docked into the fill panel, the first is shown and the step list is built. Each button
 * runs the current page's validation through a CancelEventArgs, raises the matching wizard event,
 * picks the target page by list order (skipping pages in the disabled set) or by the page's own
 * NextPage/PreviousPage links, then copies that page's button states onto the wizard and
 * highlights its step. Finishing closes the host form with DialogResult.OK after unhooking the
 * closing check, while Cancel closes the form and lets its Closing handler decide. Page insert,
 * remove, disable and enable calls change the list and fill panel, and disable/enable also rebuild
 * the step list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PrireNor.PM.UI.Controls.Common.Wizard;
using DevComponents.DotNetBar;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.UI;
using Infragistics.Win.UltraWinEditors;
using System.Resources;
using Vision.Forms.Controls;

namespace PrireNor.PM.UI.Controls.Common.Wizard {
    /// <summary>
    /// Type: Control
    /// Description: Dynamic UI container.
    /// </summary>
	[ToolboxItem(true)]
    public class CtrlWizard : UserControl {
        #region Controls

        /// <summary>
        /// Navigation buttons; their Click handlers route to ExecuteNext, ExecuteBack,
        /// ExecuteFinish and a close of the host form.
        /// </summary>
        private ButtonX BtnNext;
        private ButtonX BtnCancel;
        private ButtonX BtnFinish;
        private ButtonX BtnBack;
        /// <summary>
        /// PnlButtonsInternal holds the back/next, finish and cancel sub-panels, and PnlButtons
        /// wraps it together with ButtonsLimitator; ShowButtons and ShowPanelButtons toggle these
        /// two levels.
        /// </summary>
        private CTransparentPanel PnlButtonsInternal;
        private CTransparentPanel PnlButtons;
        private CTransparentGroupBox ButtonsLimitator;
        /// <summary>
        /// Parent of every attached page; AddPage and the Insert methods treat a page as already
        /// attached when it is a child here.
        /// </summary>
        private CTransparentPanel PnlFill;
        private System.ComponentModel.IContainer components;

        #endregion

        /// <summary>
        /// Ordered page list that drives index navigation and the step list; it is created lazily
        /// by Pages, so read it through that property.
        /// </summary>
        protected ArrayList m_aoCtrlWizardPage;
        /// <summary>
        /// Cached current page, null until the lazy CurrentPage getter or the setter fills it.
        /// </summary>
        private CtrlWizardPage m_oCurrentPage;
        /// <summary>
        /// Index of the current page in Pages, -1 when there is none.
        /// </summary>
        private int m_iCurrentPage = -1;
        private bool m_bShowFinalMessage;
        private bool m_bShowCancelMessage;
        private string m_sFinalMessage;
        private string m_sCancelMessage;
        private bool m_bFinishIsClose;
        private bool m_bShowSteps = true;
        /// <summary>
        /// Vertical step list holding one label per enabled page, with images taken from
        /// imageListSteps.
        /// </summary>
        private ItemPanel pnlItemSteps;
        /// <summary>
        /// AddStep and ChangeStep use image 0 for every step that isn't current and image 1 for the
        /// current one; image 2 is not used in this class.
        /// </summary>
        private ImageList imageListSteps;
        private LabelItem lblItemStep1;
        private bool m_bShowLeftPanel = true;
        private CTransparentPanel pnlLeft;
        private CTransparentPanel panel1;
        private bool m_bShowButtons = true;
        /// <summary>
        /// Created in the constructor and exposed through CommonParameters; this class never reads
        /// or writes its entries.
        /// </summary>
        private Dictionary<string, object> m_dCommonParams;
        private bool m_bShowPanelButtons = true;
        private CTransparentPanel pnlBackNext;
        private CTransparentPanel pnlFinish;
        /// <summary>
        /// Pages keyed by themselves; a page here is skipped by index navigation and left out of
        /// the step list, but stays in Pages and in the fill panel.
        /// </summary>
        private Hashtable _HtDisabledPages = new Hashtable();
        private UltraPictureBox upbBackgroundImage;
        /// <summary>
        /// When true, Next goes to the current page's NextPage instead of the next enabled page in
        /// list order.
        /// </summary>
        protected bool m_bUseCustomNextPage = false;
        private CTransparentPanel pnlCancel;
        /// <summary>
        /// When true, Back goes to the current page's PreviousPage, which ExecuteNext records on
        /// first arrival, instead of the previous enabled page in list order.
        /// </summary>
        protected bool m_bUseRecordedPreviousPage = false;

        /// <summary>
        /// Validation run by the wizard before finishing
        /// </summary>
        public CancelEventHandler ValidateFinish;

        /// <summary>
        /// Back and Next are raised once the current page's validation passes and before the wizard
        /// moves; Finish is raised after all finish checks and the optional confirmation.
        /// </summary>
        public event EventHandler Back;
        public event EventHandler Finish;
        public event EventHandler Next;
        /// <summary>
        /// Raised by the CurrentPage setter with the old and new page, even when both are the same
        /// page.
        /// </summary>
        public event EventHandler<PageChangeEventArgs> PageChanged;

        #region Wizard Methods

        /// <summary>
        /// On Back action
        /// </summary>
        protected virtual void OnBack() {
            if (Back != null) {
                Back(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// On Finish action
        /// </summary>
        protected virtual void OnFinish() {
            if (Finish != null) {
                Finish(this, EventArgs.Empty);
            }

            // After the subscribers run, the host form is closed with DialogResult.OK.
            CtrlWizard_OnFinish(this, EventArgs.Empty);
        }

        /// <summary>
        /// On Next action
        /// </summary>
        protected virtual void OnNext() {
            if (Next != null) {
                Next(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// On Page Change action
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnPageChanged(PageChangeEventArgs e) {
            if (PageChanged != null) {
                PageChanged(this, e);
            }
        }
        #endregion

        #region Wizard Properties

        /// <summary>
        /// Get or set a value back button property
        /// </summary>
        [Browsable(false)]
        public bool EnabledBack {
            get { return BtnBack.Enabled; }
            set { BtnBack.Enabled = value; }
        }

        /// <summary>
        /// Get or set a value cancel button property
        /// </summary>
        [Browsable(false)]
        public bool EnabledCancel {
            get { return BtnCancel.Enabled; }
            set {
                // Cancel's panel, visibility and enabled state move together, so disabling Cancel
                // also hides it; the form's Closing handler reads this flag to refuse closing.
                pnlCancel.Visible = BtnCancel.Visible = BtnCancel.Enabled = value;
            }
        }

        /// <summary>
        /// Get or set a value finish button property
        /// </summary>
        [Browsable(false)]
        public bool EnabledFinish {
            // Reports visibility rather than Enabled; the setter keeps both equal along with the
            // panel's visibility.
            get { return BtnFinish.Visible; }
            set {
                pnlFinish.Visible = BtnFinish.Visible = BtnFinish.Enabled = value;
            }
        }

        /// <summary>
        /// Get or set a value next button property
        /// </summary>
        [Browsable(false)]
        public bool EnabledNext {
            get { return BtnNext.Enabled; }
            set { BtnNext.Enabled = value; }
        }

        /// <summary>
        /// Get or set a value pages property
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ArrayList Pages {
            get {
                if (m_aoCtrlWizardPage == null) {
                    m_aoCtrlWizardPage = new ArrayList();
                }
                return m_aoCtrlWizardPage;
            }
        }

        /// <summary>
        /// Get or set a value CurrentPageIndex property
        /// </summary>
        [Browsable(false)]
        public int CurrentPageIndex {
            get { return m_iCurrentPage; }
            set {
                // Any out-of-range value, e.g. 3 with three pages, or -2, leaves -1. Only the
                // index changes; the cached page object is not updated.
                m_iCurrentPage = -1;
                if (value < this.Pages.Count && value >= 0) {
                    m_iCurrentPage = value;
                }
            }
        }

        /// <summary>
        /// Get or set a value CurrentPage property
        /// </summary>
        [Browsable(false)]
        public CtrlWizardPage CurrentPage {
            get {
                if (m_oCurrentPage == null) {
                    // With at least one page the index is reset to 0, so the first read picks the
                    // first page; with no pages the index is kept.
                    for (int i = 0; i < this.Pages.Count; i++) {
                        if (i == 0) {
                            this.CurrentPageIndex = 0;
                        }
                    }

                    if (this.CurrentPageIndex == -1) {
                        m_oCurrentPage = null;
                    } else {
                        m_oCurrentPage = (CtrlWizardPage)this.Pages[this.CurrentPageIndex];
                    }
                }
                return m_oCurrentPage;
            }
            set {
                PageChangeEventArgs e = new PageChangeEventArgs();
                e.OldPage = this.m_oCurrentPage;
                // All pages are hidden before the new one is shown, so only the chosen page stays
                // visible; assigning the current page again skips the hiding.
                if (value != m_oCurrentPage) {
                    for (int i = 0; i < this.Pages.Count; i++) {
                        CtrlWizardPage ctrl = (CtrlWizardPage)this.Pages[i];
                        ctrl.Visible = false;
                    }
                }
                m_oCurrentPage = value;
                // The index follows the list, so a page that is not in Pages gives -1.
                m_iCurrentPage = this.Pages.IndexOf(m_oCurrentPage);
                if (m_oCurrentPage != null) {
                    m_oCurrentPage.Visible = true;
                }
                e.CurrentPage = m_oCurrentPage;

                OnPageChanged(e);
            }
        }

        /// <summary>
        /// Get or set a value show final message property
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowFinalMessage {
            get { return m_bShowFinalMessage; }
            set { m_bShowFinalMessage = value; }
        }

        /// <summary>
        /// Get or set a value show cancel message property
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowCancelMessage {
            get { return m_bShowCancelMessage; }
            set { m_bShowCancelMessage = value; }
        }

        /// <summary>
        /// Get or set a value final message property
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string FinalMessage {
            get { return m_sFinalMessage; }
            set { m_sFinalMessage = value; }
        }

        /// <summary>
        /// Get or set a value cancel message property
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CancelMessage {
            get { return m_sCancelMessage; }
            set { m_sCancelMessage = value; }
        }

        /// <summary>
        /// Get or set a value finish is close property
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool FinishIsClose {
            get { return m_bFinishIsClose; }
            set {
                m_bFinishIsClose = value;
                // Turns the wizard into a single close step where only Finish stays usable, and
                // subscribes CtrlWizard_OnFinish to Finish on each true assignment. Setting false
                // only restores the caption and leaves the buttons as they are.
                if (m_bFinishIsClose) {
                    BtnFinish.Text = "&Close";
                    EnabledBack = false;
                    EnabledCancel = false;
                    EnabledFinish = true;
                    EnabledNext = false;
                    this.Finish += new EventHandler(CtrlWizard_OnFinish);
                } else {
                    BtnFinish.Text = "&Finish";
                }
            }
        }

        /// <summary>
        /// Get or set a value show steps property
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public bool ShowSteps {
            get { return m_bShowSteps; }
            set {
                m_bShowSteps = value;
                pnlItemSteps.Visible = value;
            }
        }

        /// <summary>
        /// Get or set a value show left panel property
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        [DefaultValue(true)]
        public bool ShowLeftPanel {
            get { return m_bShowLeftPanel; }
            set {
                m_bShowLeftPanel = value;
                pnlLeft.Visible = value;
            }
        }

        /// <summary>
        /// Get or set a value show buttons property
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public bool ShowButtons {
            get { return m_bShowButtons; }
            set {
                m_bShowButtons = value;
                // Hides only the inner button panel; ShowPanelButtons hides the outer panel, group
                // box included.
                this.PnlButtonsInternal.Visible = value;
            }
        }

        /// <summary>
        /// Get or set a value show panel buttons property
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public bool ShowPanelButtons {
            get { return m_bShowPanelButtons; }
            set {
                m_bShowPanelButtons = value;
                this.PnlButtons.Visible = value;
            }
        }

        /// <summary>
        /// Get a value PanelMoreInfo property
        /// </summary>
        [Browsable(false)]
        public PanelEx PanelMoreInfo {
            get {
                // Without a current page a new, unattached PanelEx is returned on each call, so
                // nothing put on it is shown.
                if (CurrentPage != null) {
                    return CurrentPage.PanelMoreInfo;
                }
                return new PanelEx();
            }
        }

        /// <summary>
        /// Get or set a value BackgroundImage property
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(false)]
        public override System.Drawing.Image BackgroundImage {
            // Hidden from the property grid; the left-panel picture is set through
            // BackgroundImageWizard.
            get { return base.BackgroundImage; }
            set { base.BackgroundImage = value; }
        }

        /// <summary>
        /// Get or set a value BackgroundImageWizard property
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public System.Drawing.Image BackgroundImageWizard {
            get { return (Image)upbBackgroundImage.Image; }
            set { upbBackgroundImage.Image = value; }
        }

        /// <summary>
        /// Get or set a value common parameters property
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Dictionary<string, object> CommonParameters {
            get { return m_dCommonParams; }
            set { m_dCommonParams = value; }
        }

        /// <summary>
        /// Get or set a value use custom next page property
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseCustomNextPage {
            get { return m_bUseCustomNextPage; }
            set { m_bUseCustomNextPage = value; }
        }

        /// <summary>
        /// Get or set a value use recorded previous page property
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool UseRecordedPreviousPage {
            get { return m_bUseRecordedPreviousPage; }
            set { m_bUseRecordedPreviousPage = value; }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public CtrlWizard() {
            // The designer adds a placeholder step label; the clear below removes it so the step
            // list holds only AddSteps output.
            InitializeComponent();

            // Clear the steps
            this.pnlItemSteps.Items.Clear();

            // Initialize the common params
            m_dCommonParams = new Dictionary<string, object>();

            // Sets the captions
            BtnBack.Text = CaptionStrings.Documentation_Back;
            BtnNext.Text = CaptionStrings.Documentation_Next;
            BtnFinish.Text = CaptionStrings.Documentation_Finish;
            BtnCancel.Text = CaptionStrings.FrmMessageBox_Cancel;
        }
        #endregion

        #region Dispose

        /// <summary> 
        /// Limpiar los recursos que se estén usando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben eliminar; false en caso contrario, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Método necesario para admitir el Diseñador. No se puede modificar 
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtrlWizard));
            this.imageListSteps = new System.Windows.Forms.ImageList(this.components);
            this.panel1 = new CTransparentPanel();
            this.PnlFill = new CTransparentPanel();
            this.pnlLeft = new CTransparentPanel();
            this.pnlItemSteps = new DevComponents.DotNetBar.ItemPanel();
            this.lblItemStep1 = new DevComponents.DotNetBar.LabelItem();
            this.upbBackgroundImage = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.BtnNext = new DevComponents.DotNetBar.ButtonX();
            this.BtnCancel = new DevComponents.DotNetBar.ButtonX();
            this.BtnFinish = new DevComponents.DotNetBar.ButtonX();
            this.BtnBack = new DevComponents.DotNetBar.ButtonX();
            this.PnlButtonsInternal = new CTransparentPanel();
            this.pnlBackNext = new CTransparentPanel();
            this.pnlFinish = new CTransparentPanel();
            this.PnlButtons = new CTransparentPanel();
            this.ButtonsLimitator = new CTransparentGroupBox();
            this.pnlCancel = new CTransparentPanel();
            this.panel1.SuspendLayout();
            this.pnlLeft.SuspendLayout();
            this.PnlButtonsInternal.SuspendLayout();
            this.pnlBackNext.SuspendLayout();
            this.pnlFinish.SuspendLayout();
            this.PnlButtons.SuspendLayout();
            this.pnlCancel.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageListSteps
            // 
            this.imageListSteps.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSteps.ImageStream")));
            this.imageListSteps.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListSteps.Images.SetKeyName(0, "visitedstep-use.png");
            this.imageListSteps.Images.SetKeyName(1, "activestep-use.png");
            this.imageListSteps.Images.SetKeyName(2, "currentstep-use.png");
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.PnlFill);
            this.panel1.Controls.Add(this.pnlLeft);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // PnlFill
            // 
            resources.ApplyResources(this.PnlFill, "PnlFill");
            this.PnlFill.Name = "PnlFill";
            // 
            // pnlLeft
            // 
            resources.ApplyResources(this.pnlLeft, "pnlLeft");
            this.pnlLeft.Controls.Add(this.pnlItemSteps);
            this.pnlLeft.Controls.Add(this.upbBackgroundImage);
            this.pnlLeft.Name = "pnlLeft";
            // 
            // pnlItemSteps
            // 
            this.pnlItemSteps.BackgroundStyle.BorderBottomWidth = 1;
            this.pnlItemSteps.BackgroundStyle.BorderColor = System.Drawing.Color.FromArgb(127, 157, 185);
            this.pnlItemSteps.BackgroundStyle.BorderLeftWidth = 1;
            this.pnlItemSteps.BackgroundStyle.BorderRightWidth = 1;
            this.pnlItemSteps.BackgroundStyle.BorderTopWidth = 1;
            this.pnlItemSteps.BackgroundStyle.PaddingBottom = 1;
            this.pnlItemSteps.BackgroundStyle.PaddingLeft = 1;
            this.pnlItemSteps.BackgroundStyle.PaddingRight = 1;
            this.pnlItemSteps.BackgroundStyle.PaddingTop = 1;
            resources.ApplyResources(this.pnlItemSteps, "pnlItemSteps");
            this.pnlItemSteps.Images = this.imageListSteps;
            this.pnlItemSteps.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.lblItemStep1});
            this.pnlItemSteps.ItemSpacing = 8;
            this.pnlItemSteps.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.pnlItemSteps.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.pnlItemSteps.MultiLine = true;
            this.pnlItemSteps.Name = "pnlItemSteps";
            this.pnlItemSteps.ResizeItemsToFit = false;
            // 
            // lblItemStep1
            // 
            this.lblItemStep1.ImageIndex = 0;
            this.lblItemStep1.Name = "lblItemStep1";
            resources.ApplyResources(this.lblItemStep1, "lblItemStep1");
            // 
            // upbBackgroundImage
            // 
            resources.ApplyResources(this.upbBackgroundImage, "upbBackgroundImage");
            this.upbBackgroundImage.BorderShadowColor = System.Drawing.Color.Empty;
            this.upbBackgroundImage.Image = resources.GetObject("upbBackgroundImage.Image");
            this.upbBackgroundImage.MaximumSize = new System.Drawing.Size(128, 128);
            this.upbBackgroundImage.MinimumSize = new System.Drawing.Size(128, 128);
            this.upbBackgroundImage.Name = "upbBackgroundImage";
            // 
            // BtnNext
            // 
            this.BtnNext.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.BtnNext.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            resources.ApplyResources(this.BtnNext, "BtnNext");
            this.BtnNext.Name = "BtnNext";
            this.BtnNext.Click += new System.EventHandler(this.BtnNext_Click);
            // 
            // BtnCancel
            // 
            this.BtnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.BtnCancel.CausesValidation = false;
            this.BtnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            resources.ApplyResources(this.BtnCancel, "BtnCancel");
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // BtnFinish
            // 
            this.BtnFinish.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.BtnFinish.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            resources.ApplyResources(this.BtnFinish, "BtnFinish");
            this.BtnFinish.Name = "BtnFinish";
            this.BtnFinish.Click += new System.EventHandler(this.BtnFinish_Click);
            // 
            // BtnBack
            // 
            this.BtnBack.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.BtnBack.CausesValidation = false;
            this.BtnBack.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            resources.ApplyResources(this.BtnBack, "BtnBack");
            this.BtnBack.Name = "BtnBack";
            this.BtnBack.Click += new System.EventHandler(this.BtnBack_Click);
            // 
            // PnlButtonsInternal
            // 
            this.PnlButtonsInternal.Controls.Add(this.pnlBackNext);
            this.PnlButtonsInternal.Controls.Add(this.pnlFinish);
            this.PnlButtonsInternal.Controls.Add(this.pnlCancel);
            resources.ApplyResources(this.PnlButtonsInternal, "PnlButtonsInternal");
            this.PnlButtonsInternal.Name = "PnlButtonsInternal";
            // 
            // pnlBackNext
            // 
            this.pnlBackNext.Controls.Add(this.BtnBack);
            this.pnlBackNext.Controls.Add(this.BtnNext);
            resources.ApplyResources(this.pnlBackNext, "pnlBackNext");
            this.pnlBackNext.Name = "pnlBackNext";
            // 
            // pnlFinish
            // 
            resources.ApplyResources(this.pnlFinish, "pnlFinish");
            this.pnlFinish.Controls.Add(this.BtnFinish);
            this.pnlFinish.Name = "pnlFinish";
            // 
            // PnlButtons
            // 
            this.PnlButtons.Controls.Add(this.PnlButtonsInternal);
            this.PnlButtons.Controls.Add(this.ButtonsLimitator);
            resources.ApplyResources(this.PnlButtons, "PnlButtons");
            this.PnlButtons.Name = "PnlButtons";
            // 
            // ButtonsLimitator
            // 
            resources.ApplyResources(this.ButtonsLimitator, "ButtonsLimitator");
            this.ButtonsLimitator.Name = "ButtonsLimitator";
            this.ButtonsLimitator.TabStop = false;
            // 
            // pnlCancel
            // 
            resources.ApplyResources(this.pnlCancel, "pnlCancel");
            this.pnlCancel.Controls.Add(this.BtnCancel);
            this.pnlCancel.Name = "pnlCancel";
            // 
            // CtrlWizard
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.PnlButtons);
            this.DoubleBuffered = true;
            this.Name = "CtrlWizard";
            this.Load += new System.EventHandler(this.CtrlWizard_Load);
            this.panel1.ResumeLayout(false);
            this.pnlLeft.ResumeLayout(false);
            this.pnlLeft.PerformLayout();
            this.PnlButtonsInternal.ResumeLayout(false);
            this.pnlBackNext.ResumeLayout(false);
            this.pnlFinish.ResumeLayout(false);
            this.PnlButtons.ResumeLayout(false);
            this.pnlCancel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
        #endregion

        #region Events

        /// <summary>
        /// On Load Event
        /// </summary>
        private void CtrlWizard_Load(object sender, EventArgs e) {
            // This is a static switch, so it turns off the cross-thread access check for every
            // control in the process, not just this wizard.
            Control.CheckForIllegalCrossThreadCalls = false;
            
            // The host form is found only once the control is loaded into it; its Closing event is
            // where the Cancel-disabled block and cancel confirmation happen.
            Form _oParentForm = this.FindForm();
            if (_oParentForm != null) {
                _oParentForm.Closing += new CancelEventHandler(_oParentForm_Closing);
            }

            if (this.Pages != null) {
                // Each page is hidden, docked and added to the fill panel, and page 0 is shown and
                // made current; pages put into the list before load are attached here.
                for (int i = 0; i < this.Pages.Count; i++) {
                    CtrlWizardPage ctrl = (CtrlWizardPage)this.Pages[i];
                    ctrl.Visible = false;
                    ctrl.AutoScroll = true;
                    ctrl.Dock = DockStyle.Fill;
                    if (i == 0) {
                        ctrl.Visible = true;
                        this.CurrentPageIndex = 0;
                    }
                    this.PnlFill.Controls.Add(ctrl);
                }
                if (this.CurrentPageIndex == -1) {
                    // Assigning through the setter also raises PageChanged for the first page.
                    this.CurrentPage = null;
                } else {
                    this.CurrentPage = (CtrlWizardPage)this.Pages[this.CurrentPageIndex];
                }

                // Steps are built last, once the current page is known, so that page's step is
                // highlighted.
                this.AddSteps();
            }
        }

        public void BtnBack_Click(object sender, EventArgs e)
        {
            this.ExecuteBack(sender);
        }

        /// <summary>
        /// Execute the back from out
        /// </summary>
        public void ExecuteBack() {
            this.ExecuteBack(null);
        }

        /// <summary>
        /// Executes the back action
        /// </summary>
        private void ExecuteBack(object sender) {
            // The page's back validation gets these args; setting Cancel there stops the whole
            // move, Back event included.
            CancelEventArgs arg = new CancelEventArgs(false);

            if (CurrentPage != null) {
                CurrentPage.OnValidateBack(sender, arg);
            }

            if (!arg.Cancel) {
                OnBack();

                // A null result (no enabled earlier page, or no recorded previous page) keeps the
                // current page.
                CtrlWizardPage _oPage = FindBackPage(this.CurrentPage);
                if (_oPage != null) {
                    this.CurrentPage = _oPage;
                }

                // The wizard's buttons take the state the page declares, each time a page is
                // reached.
                EnabledBack = CurrentPage.EnabledBack;
                EnabledCancel = CurrentPage.EnabledCancel;
                EnabledFinish = CurrentPage.EnabledFinish;
                EnabledNext = CurrentPage.EnabledNext;

                ChangeStep(CurrentPage);
            }
        }

        private void BtnNext_Click(object sender, EventArgs e) {
            this.ExecuteNext(sender);
        }

        /// <summary>
        /// Run the next action
        /// </summary>
        public void ExecuteNext() {
            this.ExecuteNext(null);
        }

        /// <summary>
        /// Executes the next action
        /// </summary>
        private void ExecuteNext(object sender) {
            CancelEventArgs arg = new CancelEventArgs(false);

            if (CurrentPage != null) {
                // Same pattern as back: a cancel from the page stops the Next event and the move.
                CurrentPage.OnValidateNext(sender, arg);
            }

            if (!arg.Cancel) {
                OnNext();

                // Example: pages A, B, C with B disabled and A current gives C; on the last page
                // the current page itself comes back.
                CtrlWizardPage _oPage = FindNextPage(this.CurrentPage);
                if (_oPage != null) {
                    // Only the first arrival is recorded, so reaching the page again from another
                    // page keeps the link Back uses in recorded mode.
                    if (_oPage.PreviousPage == null) _oPage.PreviousPage = this.CurrentPage;
                    this.CurrentPage = _oPage;
                }

                EnabledBack = CurrentPage.EnabledBack;
                EnabledCancel = CurrentPage.EnabledCancel;
                EnabledFinish = CurrentPage.EnabledFinish;
                EnabledNext = CurrentPage.EnabledNext;

                ChangeStep(CurrentPage);
            }
        }

        private void BtnFinish_Click(object sender, EventArgs e) {
            this.ExecuteFinish(sender);
        }

        /// <summary>
        /// Execute the finish action
        /// </summary>
        public void ExecuteFinish() {
            this.ExecuteFinish(null);
        }

        /// <summary>
        /// Execute the finish action
        /// </summary>
        private void ExecuteFinish(object sender) {
            CancelEventArgs arg = new CancelEventArgs(false);
            // The page check runs first; if it cancels, the wizard-level ValidateFinish is not
            // called.
            if (CurrentPage != null && this.CurrentPage.ValidateFinish != null) {
                this.CurrentPage.ValidateFinish(sender, arg);
            }

            if (!arg.Cancel) {
                if (this.ValidateFinish != null) {
                    // Same args object, so this handler sees the page's result and can cancel as
                    // well.
                    this.ValidateFinish(sender, arg);
                }

                if (!arg.Cancel) {
                    // With the confirmation on, only Yes finishes; any other answer leaves the
                    // wizard as it is.
                    if (this.ShowFinalMessage) {
                        FrmMessageBox oMessageBox = new FrmMessageBox(this,
                            this.FinalMessage, "Final", MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question, MessageBoxDefaultButton.Button1,
                            MessageBoxOptions.DefaultDesktopOnly);

                        DialogResult result = oMessageBox.ShowDialog();
                        if (result == DialogResult.Yes) {
                            OnFinish();
                        }
                    } else {
                        OnFinish();
                    }
                }
            }
        }

        /// <summary>
        /// Parent Form Closing Event
        /// </summary>
        private void _oParentForm_Closing(object sender, CancelEventArgs e) {
            // With Cancel disabled every close through this handler is refused, which is why
            // finishing unhooks it before closing.
            if (!EnabledCancel) {
                e.Cancel = true;
            } else {
                if (this.CurrentPage != null) {
                    // The page may set e.Cancel itself; the confirmation is asked only when it
                    // didn't.
                    this.CurrentPage.OnValidateCancel(sender, e);
                }

                if (!e.Cancel && ShowCancelMessage) {
                    FrmMessageBox oMessageBox = new FrmMessageBox(this, "Cancel", "Cancel",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
                    DialogResult result = oMessageBox.ShowDialog();
                    if (result == DialogResult.No) {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Cancel Button Click Event
        /// </summary>
        public void BtnCancel_Click(object sender, EventArgs e) {
            CancelEventArgs arg = new CancelEventArgs(false);
            // Closing runs the form's Closing handler, so the Cancel-disabled block, page
            // validation and confirmation all apply to this button.
            this.FindForm().Close();
        }
        #endregion

        #region Wizard Navigation

        /// <summary>
        /// Finding the next page
        /// </summary>
        private CtrlWizardPage FindNextPage(CtrlWizardPage _oCurrentPage) {
            // Starts from the current page so the caller keeps it when nothing else is found.
            CtrlWizardPage _oPage = this.CurrentPage;
            if (m_bUseCustomNextPage) {
                if (this.CurrentPage != null) {
                    // In custom mode the page's NextPage may be null, which ExecuteNext treats as
                    // staying put.
                    _oPage = this.CurrentPage.NextPage;
                }
            } else {
                // Searches only when the current page isn't last; a page not in the list has index
                // -1, so the search starts at index 0.
                if (Pages.IndexOf(_oCurrentPage) < Pages.Count - 1) {
                    _oPage = FindNextPageByIndex(_oCurrentPage);
                }
            }
            return _oPage;
        }

        /// <summary>
        /// Finding the next page using index
        /// </summary>
        private CtrlWizardPage FindNextPageByIndex(CtrlWizardPage _oCurrentPage) {
            CtrlWizardPage _oPage = null;
            int i = Pages.IndexOf(_oCurrentPage);

            // Scans forward from the next index, skipping disabled pages; returns null if every
            // later page is disabled.
            for (int j = i + 1; j < Pages.Count; j++) {
                if (!_HtDisabledPages.Contains(Pages[j])) {
                    _oPage = (CtrlWizardPage)Pages[j];
                    break;
                }
            }
            return _oPage;
        }

        /// <summary>
        /// Finding the back page
        /// </summary>
        private CtrlWizardPage FindBackPage(CtrlWizardPage _oCurrentPage) {
            CtrlWizardPage _oPage = this.CurrentPage;
            if (m_bUseRecordedPreviousPage) {
                if (this.CurrentPage != null) {
                    _oPage = this.CurrentPage.PreviousPage;
                }
            } else {
                // Searches only when the current page isn't first; a page not in the list has
                // index -1 and stays current.
                if (Pages.IndexOf(_oCurrentPage) > 0) {
                    _oPage = FindBackPageByIndex(_oCurrentPage);
                }
            }
            return _oPage;
        }

        /// <summary>
        /// Finding the back page using index
        /// </summary>
        private CtrlWizardPage FindBackPageByIndex(CtrlWizardPage _oCurrentPage) {
            CtrlWizardPage _oPage = null;
            int i = Pages.IndexOf(_oCurrentPage);

            // Example: pages A, B, C with C current and B disabled: j=1 is skipped, j=0 returns A.
            for (int j = i - 1; j > -1; j--) {
                if (!_HtDisabledPages.Contains(Pages[j])) {
                    _oPage = (CtrlWizardPage)Pages[j];
                    break;
                }
            }
            return _oPage;
        }
        #endregion

        #region Wizard Events

        /// <summary>
        /// Wizard on finish action Event
        /// </summary>
        private void CtrlWizard_OnFinish(object sender, EventArgs e) {
            Form _oForm = this.FindForm();
            if (_oForm != null) {
                // Unhooking the closing check first keeps it from refusing or confirming this
                // close; a new delegate still detaches it because delegates compare equal by
                // target and method.
                _oForm.Closing -= new CancelEventHandler(_oParentForm_Closing);
                _oForm.DialogResult = DialogResult.OK;
                _oForm.Close();
            }
        }
        #endregion

        #region Pages

        /// <summary>
        /// Inserts a page as previous
        /// </summary>
        /// <param name="oCurrentPage">Current page</param>
        /// <param name="oPage">Inserted page</param>
        public void InsertAsPreviousPage(CtrlWizardPage oCurrentPage, CtrlWizardPage oPage) {
            // A page already in the fill panel is ignored; Dock and Wizard are set before the
            // position check, so they change even if no insert follows.
            if (!this.PnlFill.Controls.Contains(oPage)) {
                oPage.Dock = DockStyle.Fill;
                oPage.Wizard = this;

                // Example: pages A, B, C with B as reference puts the new page at index 1, giving
                // A, X, B, C. A reference page not in the list means nothing is added.
                int iPosition = Pages.IndexOf(oCurrentPage);
                if (iPosition != -1) {
                    if (!Pages.Contains(oPage)) {
                        Pages.Insert(iPosition, oPage);
                    }

                    // The page keeps its current Visible state and the step list is not rebuilt;
                    // AddSteps shows its step.
                    this.PnlFill.Controls.Add(oPage);
                }
            }
        }

        /// <summary>
        /// Inserts a page as next
        /// </summary>
        /// <param name="oCurrentPage">Current page</param>
        /// <param name="oPage">Inserted page</param>
        public void InsertAsNextPage(CtrlWizardPage oCurrentPage, CtrlWizardPage oPage) {
            if (!this.PnlFill.Controls.Contains(oPage)) {
                oPage.Dock = DockStyle.Fill;
                oPage.Wizard = this;

                int iPosition = Pages.IndexOf(oCurrentPage);
                if (iPosition != -1) {
                    if (!Pages.Contains(oPage)) {
                        // Example: with B at index 1 the new page goes to index 2, giving A, B, X,
                        // C.
                        Pages.Insert(iPosition + 1, oPage);
                    }

                    this.PnlFill.Controls.Add(oPage);
                }
            }
        }

        /// <summary>
        /// Appends at the end and needs no reference page; a page already in the list is only
        /// attached to the panel.
        /// </summary>
        public void AddPage(CtrlWizardPage oPage) {
            if (!this.PnlFill.Controls.Contains(oPage)) {
                oPage.Dock = DockStyle.Fill;
                oPage.Wizard = this;

                this.PnlFill.Controls.Add(oPage);

                if (!Pages.Contains(oPage)) {
                    Pages.Add(oPage);
                }
            }
        }
        #endregion

        #region Steps

        /// <summary>
        /// Load all steps
        /// </summary>
        public void AddSteps() {
            // Clear the steps
            this.pnlItemSteps.Items.Clear();

            // Steps follow list order and leave out disabled pages; each rebuild discards the
            // previous labels.
            foreach (CtrlWizardPage _oPage in Pages) {
                if (!_HtDisabledPages.Contains(_oPage)) {
                    AddStep(_oPage);
                }
            }

            this.ChangeStep(this.CurrentPage);
        }

        /// <summary>
        /// Add a new step
        /// </summary>
        protected void AddStep(CtrlWizardPage oPage) {
            LabelItem _oStep = new LabelItem();
            _oStep.BackColor = System.Drawing.Color.Transparent;
            _oStep.BorderSide = DevComponents.DotNetBar.eBorderSide.None;
            _oStep.BorderType = DevComponents.DotNetBar.eBorderType.None;
            _oStep.Image = imageListSteps.Images[0];
            // The step is found later by this name, so pages sharing a Name share one match.
            _oStep.Name = "lblStep_" + oPage.Name;
            _oStep.Text = oPage.TitleInSteps;
            _oStep.PaddingLeft = 0;

            this.pnlItemSteps.Items.Add(_oStep);
        }

        /// <summary>
        /// Remove a step
        /// </summary>
        protected void RemoveStep(CtrlWizardPage oPage) {
            // Finds the step by the name AddStep gave it; a missing step is ignored.
            if (pnlItemSteps.Items.Contains("lblStep_" + oPage.Name))
                pnlItemSteps.Items.Remove("lblStep_" + oPage.Name);
        }

        /// <summary>
        /// Changing a step
        /// </summary>
        private void ChangeStep(CtrlWizardPage oPage) {
            foreach (LabelItem _oStep in this.pnlItemSteps.Items) {
                // Case-insensitive match; the current step gets image 1 and every other step image
                // 0, so earlier and later steps look alike.
                if (String.Compare(_oStep.Name, "lblStep_" + oPage.Name, true) == 0) {
                    _oStep.Image = imageListSteps.Images[1];
                } else {
                    _oStep.Image = imageListSteps.Images[0];
                }
            }
            // The two flips cancel out, leaving Enabled at its old value; only the change in
            // between has any effect on the control.
            this.pnlItemSteps.Enabled = !pnlItemSteps.Enabled;
            this.pnlItemSteps.Enabled = !pnlItemSteps.Enabled;
        }
        #endregion

        #region Remove Pages

        /// <summary>
        /// Remove a page
        /// </summary>
        /// <param name="oPage">Wizard's page</param>
        public void RemovePage(CtrlWizardPage oPage) {
            // Acts only on pages in the fill panel, and removes the step only when the page was
            // also listed; the current page and disabled set are not touched.
            if (this.PnlFill.Controls.Contains(oPage)) {
                this.PnlFill.Controls.Remove(oPage);

                if (this.Pages.Contains(oPage)) {
                    this.Pages.Remove(oPage);
                    RemoveStep(oPage);
                }
            }
        }

        /// <summary>
        /// Remove a page using a Type
        /// </summary>
        /// <param name="oType">Page's type</param>
        public void RemovePage(Type oType) {
            // Matches the exact runtime type, so subclasses of oType stay. Matches are gathered
            // first because removing inside the foreach would change the collection it walks.
            List<CtrlWizardPage> oPagesToRemove = new List<CtrlWizardPage>();
            foreach (Control _oControl in this.PnlFill.Controls) {
                if (_oControl != null && _oControl.GetType().Equals(oType)) {
                    oPagesToRemove.Add((CtrlWizardPage)_oControl);
                }
            }

            for (int i = 0; i < oPagesToRemove.Count; i++) {
                this.PnlFill.Controls.Remove(oPagesToRemove[i]);
            }

            // A second pass over the list catches pages that were listed but never attached to the
            // panel.
            oPagesToRemove = new List<CtrlWizardPage>();
            foreach (CtrlWizardPage oPage in Pages) {
                if (oPage != null && oPage.GetType().Equals(oType)) {
                    oPagesToRemove.Add(oPage);
                }
            }

            for(int j=0; j < oPagesToRemove.Count; j++){
                this.Pages.Remove(oPagesToRemove[j]);
                RemoveStep(oPagesToRemove[j]);
            }
            oPagesToRemove = null;
        }

        /// <summary>
        /// Remove a page using a Index
        /// </summary>
        /// <param name="iPage">Page number</param>
        public void RemovePage(int iPage) {
            // Accepts 1 to Count-1; other values, 0 included, do nothing.
            if (iPage > 0 && iPage < this.Pages.Count) {
                RemovePage((CtrlWizardPage)this.Pages[iPage]);
            }
        }

        /// <summary>
        /// Clears all pages
        /// </summary>
        public void PageClear() {
            // The disabled set and the current page are left as they are.
            this.PnlFill.Controls.Clear();
            this.Pages.Clear();
            this.pnlItemSteps.Items.Clear();
        }
        #endregion

        #region Disable Pages

        /// <summary>
        /// Disables a page
        /// </summary>
        /// <param name="oPage">Page to be disabled</param>
        public void DisablePage(CtrlWizardPage oPage) {
            if (!_HtDisabledPages.Contains(oPage)) {
                // The page is key and value; the rebuild drops its step. Disabling the current
                // page doesn't move away from it.
                _HtDisabledPages.Add(oPage, oPage);

                AddSteps();
            }
        }

        /// <summary>
        /// Disables a page
        /// </summary>
        /// <param name="iPosition">Position index</param>
        public void DisablePage(int iPosition) {
            // An index outside the list throws from the ArrayList indexer.
            DisablePage((CtrlWizardPage)this.Pages[iPosition]);
        }

        /// <summary>
        /// Disables a set of pages
        /// </summary>
        /// <param name="oPages">Pages's collection</param>
        public void DisablePages(CtrlWizardPage[] oPages) {
            foreach (CtrlWizardPage oPage in oPages) {
                DisablePage(oPage);
            }
        }

        /// <summary>
        /// Disables a set of pages
        /// </summary>
        /// <param name="begin">Begin Page</param>
        /// <param name="end">End Page</param>
        public void DisablePages(int begin, int end) {
            // end is exclusive: (1, 3) disables indices 1 and 2; end <= begin throws.
            if (end <= begin)
                throw new Exception("End should be > to end");

            for (int i = begin; i < end; i++) {
                DisablePage(i);
            }
        }

        /// <summary>
        /// Disables all pages
        /// </summary>
        public void DisablePages() {
            // With no pages this calls (0, 0), which throws.
            DisablePages(0, this.Pages.Count);
        }
        #endregion

        #region Enable Pages

        /// <summary>
        /// Enables a Page
        /// </summary>
        /// <param name="oPage">Page to be enabled</param>
        public void EnablePage(CtrlWizardPage oPage) {
            // Each page leaving the set triggers its own step rebuild, so enabling many pages
            // rebuilds many times.
            if (_HtDisabledPages.Contains(oPage)) {
                _HtDisabledPages.Remove(oPage);
                AddSteps();
            }
        }

        /// <summary>
        /// Enables a page
        /// </summary>
        /// <param name="iPosition">Position index</param>
        public void EnablePage(int iPosition) {
            EnablePage((CtrlWizardPage)this.Pages[iPosition]);
        }

        /// <summary>
        /// Enables a set of pages
        /// </summary>
        /// <param name="oPages">Page's collection to been enables</param>
        public void EnablePages(CtrlWizardPage[] oPages) {
            foreach (CtrlWizardPage oPage in oPages) {
                EnablePage(oPage);
            }
        }

        /// <summary>
        /// Enables a set of pages
        /// </summary>
        /// <param name="begin">Begin page</param>
        /// <param name="end">End Page</param>
        public void EnablePages(int begin, int end) {
            // end is exclusive, as in DisablePages: (0, 2) enables indices 0 and 1.
            if (end <= begin)
                throw new Exception("End should be > to end");

            for (int i = begin; i < end; i++) {
                EnablePage(i);
            }
        }

        /// <summary>
        /// Enables all pages
        /// </summary>
        public void EnablePages() {
            // With no pages this calls (0, 0), which throws.
            EnablePages(0, this.Pages.Count);
        }
        #endregion
    }
}
