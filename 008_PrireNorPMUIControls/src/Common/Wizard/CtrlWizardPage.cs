/*
 * Provides a base wizard page: a title strip above a tab control, with the page's contents on the
 * first tab and a "more info" panel on the second. The Wizard field attaches the page to its
 * owning wizard. Until then, the button-state properties only store their flags and
 * CommonParameters returns null. Once attached, the first time the page becomes visible as the
 * wizard's current page it raises LoadPage. Later showings raise ShowPage, and hiding while still
 * current raises HidePage. Derived pages react by overriding the virtual On... handlers, which the
 * constructor subscribes to the page's own events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar;

using Infragistics.Win.UltraWinTabControl;

using PrireNor.PM.UI.Controls.Common.Wizard;
using Vision.Forms.Controls;

namespace PrireNor.PM.UI.Controls.Common.Wizard
{
    [ToolboxItem(false)]
    public class CtrlWizardPage : UserControl
    {
        #region Events

        /// <summary>
        /// Raised once, the first time the page becomes visible while it is the wizard's current
        /// page; ShowPage is not raised on that occasion.
        /// </summary>
        public event EventHandler LoadPage;
        /// <summary>
        /// Raised on every showing as the current page after the first, which raises LoadPage
        /// instead.
        /// </summary>
        public event EventHandler ShowPage;
        /// <summary>
        /// Raised only after the first load, when the page is hidden while the wizard still reports
        /// it as the current page.
        /// </summary>
        public event EventHandler HidePage;

        /// <summary>
        /// Because this is a plain delegate field rather than an event, outside code can invoke it
        /// directly or replace it with an assignment, which would drop the OnValidateFinish handler
        /// attached in the constructor.
        /// </summary>
        public CancelEventHandler ValidateFinish;

        #endregion

        /// <summary>
        /// Label used for this page in a list of steps; it is filled from the first non-empty Title
        /// unless TitleInSteps is set explicitly.
        /// </summary>
        private string m_sStepTitle = "";

        #region Constructor

        public CtrlWizardPage()
        {
            // Must run first, because the styling below writes to pnlPageContents, which is
            // created here.
            InitializeComponent();

            //Set events
            this.LoadPage += new EventHandler(OnLoadPage);
            // Subscribing the virtual handlers to the page's own events lets derived classes react
            // by overriding them; it also gives each event a handler before VisibleChanged raises
            // it without a null check.
            this.ShowPage += new EventHandler(OnShowPage);
            this.HidePage += new EventHandler(OnHidePage);
            this.ValidateFinish += new CancelEventHandler(OnValidateFinish);

            // Replaces the designer styling with a white background at alpha 150 of 255, so the
            // panel is partly see-through. Borders are turned off on every side, so the 1-pixel
            // widths set in InitializeComponent do not show.
            this.pnlPageContents.Style.BackColor = System.Drawing.Color.FromArgb(150, 255, 255, 255);
            this.pnlPageContents.Style.BackColor2 = System.Drawing.Color.FromArgb(150, 255, 255, 255);
            this.pnlPageContents.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.None;
            this.pnlPageContents.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.None;
            this.pnlPageContents.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.None;
            this.pnlPageContents.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.None;
            this.pnlPageContents.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.None;
            this.pnlPageContents.Style.Border = DevComponents.DotNetBar.eStyleBorderType.None;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the Wizard common parameters dictionary.
        /// This property is used to share information among the pages of the wizard.
        /// </summary>
        [Description("Gets the Wizard common parameters dictionary. This property is used to share information among the pages of the wizard.")]
        protected Dictionary<string, object> CommonParameters
        {
            get
            {
                // Null while the page is not attached to a wizard, so derived pages must check the
                // result before reading or writing shared values.
                if (Wizard != null)
                    return Wizard.CommonParameters;
                return null;
            }
        }

        [DefaultValue("[The Title...]"), Localizable(true), Browsable(true)]
        [Category("Wizard")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public String Title
        {
            get
            {
                return this.LblTitle.Text;
            }
            set
            {
                // The first non-empty title also becomes TitleInSteps. For example, setting Title
                // to "Select file" while TitleInSteps is empty makes both "Select file"; a later
                // Title of "Review" changes only the label. A null or empty title leaves
                // TitleInSteps open to be filled.
                this.LblTitle.Text = value;
                if (String.IsNullOrEmpty(this.m_sStepTitle))
                    this.m_sStepTitle = value;
            }
        }

        [Category("Wizard")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Font TitleFont
        {
            get
            {
                return this.LblTitle.Font;
            }
            set
            {
                this.LblTitle.Font = value;
            }
        }

        [Category("Wizard")]
        [Localizable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public String TitleInSteps
        {
            get
            {
                return this.m_sStepTitle;
            }
            set
            {
                this.m_sStepTitle = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected CtrlWizard ParentWizard
        {
            get
            {
                return Wizard;
            }
        }

        [Category("Wizard")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Boolean HidePnlTop
        {
            get
            {
                // The flag is the inverse of the top panel's Visible, so true hides the title
                // strip.
                return !this.PnlTop.Visible;
            }
            set
            {
                this.PnlTop.Visible = !value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public PanelEx PanelMoreInfo
        {
            get
            {
                return this.pnlMoreInfo;
            }
        }

        [Category("Wizard")]
        public bool EnabledBack
        {
            get
            {
                return m_bBack;
            }
            set
            {
                // The page keeps its own flag and, when attached, applies it to the wizard at
                // once; the other Enabled setters follow the same pattern. The stored flags are
                // pushed again when the page first loads.
                this.m_bBack = value;
                if (Wizard != null)
                    Wizard.EnabledBack = value;
            }
        }

        [Category("Wizard")]
        public bool EnabledCancel
        {
            get
            {
                return m_bCancel;
            }
            set
            {
                m_bCancel = value;
                if (Wizard != null)
                    Wizard.EnabledCancel = value;
            }
        }

        [Category("Wizard")]
        public bool EnabledFinish
        {
            get
            {
                return m_bFinish;
            }
            set
            {
                m_bFinish = value;
                if (Wizard != null)
                    Wizard.EnabledFinish = value;
            }
        }

        [Category("Wizard")]
        public bool EnabledNext
        {
            get
            {
                return m_bNext;
            }
            set
            {
                m_bNext = value;
                if (Wizard != null)
                    Wizard.EnabledNext = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CtrlWizardPage PreviousPage
        {
            get
            {
                // Only stores the link; nothing in this class follows it.
                return this.m_ctPreviousPage;
            }
            set
            {
                this.m_ctPreviousPage = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CtrlWizardPage NextPage
        {
            get
            {
                return this.m_ctNextPage;
            }
            set
            {
                this.m_ctNextPage = value;
            }
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        #region Declarations

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private CTransparentPanel PnlTop;
        protected DevComponents.DotNetBar.Controls.GroupPanel pnlPageContents;
        private Infragistics.Win.UltraWinTabControl.UltraTabControl tabControlContainer;
        protected UltraTabPageControl tpPageContents;
        protected UltraTabPageControl tpMoreInfo;
        protected PanelEx pnlMoreInfo;
        private UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private DevComponents.DotNetBar.LabelX LblTitle;
        /// <summary>
        /// False until the page first becomes visible as the current page; it decides between
        /// raising LoadPage and raising ShowPage or HidePage.
        /// </summary>
        private bool m_bIsPostBack = false;
        /// <summary>
        /// All four default to false, so on first load an attached page disables every wizard
        /// button unless they were set beforehand.
        /// </summary>
        private bool m_bBack, m_bCancel, m_bFinish, m_bNext;

        #endregion

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinTabControl.UltraTab tabWorkForm = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab tabMoreInfo = new Infragistics.Win.UltraWinTabControl.UltraTab();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtrlWizardPage));
            this.tpPageContents = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.pnlPageContents = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.tpMoreInfo = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.pnlMoreInfo = new DevComponents.DotNetBar.PanelEx();
            this.tabControlContainer = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.PnlTop = new CTransparentPanel();
            this.LblTitle = new DevComponents.DotNetBar.LabelX();
            this.ErrorProviderInfo = new PrireNor.PM.UI.Controls.Common.CtrlErrorProviderInfo(this.components);
            this.tpPageContents.SuspendLayout();
            this.tpMoreInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabControlContainer)).BeginInit();
            this.tabControlContainer.SuspendLayout();
            this.PnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProviderInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // tpPageContents
            // 
            this.tpPageContents.Controls.Add(this.pnlPageContents);
            this.tpPageContents.Location = new System.Drawing.Point(0, 0);
            this.tpPageContents.Name = "tpPageContents";
            this.tpPageContents.Size = new System.Drawing.Size(631, 493);
            // 
            // pnlPageContents
            // 
            this.pnlPageContents.BackColor = System.Drawing.Color.Transparent;
            this.pnlPageContents.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pnlPageContents.CanvasColor = System.Drawing.Color.Transparent;
            this.pnlPageContents.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.pnlPageContents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPageContents.DrawTitleBox = false;
            this.pnlPageContents.Location = new System.Drawing.Point(0, 0);
            this.pnlPageContents.Name = "pnlPageContents";
            this.pnlPageContents.Size = new System.Drawing.Size(631, 493);
            // 
            // 
            // 
            this.pnlPageContents.Style.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pnlPageContents.Style.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pnlPageContents.Style.BackColorGradientAngle = 90;
            this.pnlPageContents.Style.BorderBottomWidth = 1;
            this.pnlPageContents.Style.BorderLeftWidth = 1;
            this.pnlPageContents.Style.BorderRightWidth = 1;
            this.pnlPageContents.Style.BorderTopWidth = 1;
            this.pnlPageContents.Style.CornerDiameter = 4;
            this.pnlPageContents.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.pnlPageContents.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.pnlPageContents.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlPageContents.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.pnlPageContents.TabIndex = 1;
            // 
            // tpMoreInfo
            // 
            this.tpMoreInfo.Controls.Add(this.pnlMoreInfo);
            this.tpMoreInfo.Location = new System.Drawing.Point(-10000, -10000);
            this.tpMoreInfo.Name = "tpMoreInfo";
            this.tpMoreInfo.Enabled = false;
            this.tpMoreInfo.Size = new System.Drawing.Size(631, 493);
            // 
            // pnlMoreInfo
            // 
            this.pnlMoreInfo.CanvasColor = System.Drawing.Color.Transparent;
            this.pnlMoreInfo.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.pnlMoreInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMoreInfo.Location = new System.Drawing.Point(0, 0);
            this.pnlMoreInfo.Name = "pnlMoreInfo";
            this.pnlMoreInfo.Size = new System.Drawing.Size(631, 493);
            this.pnlMoreInfo.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlMoreInfo.Style.BackColor1.Alpha = ((byte)(0));
            this.pnlMoreInfo.Style.BackColor1.Color = System.Drawing.Color.Transparent;
            this.pnlMoreInfo.Style.BackColor2.Alpha = ((byte)(0));
            this.pnlMoreInfo.Style.BackColor2.Color = System.Drawing.Color.Transparent;
            this.pnlMoreInfo.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.Tile;
            this.pnlMoreInfo.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlMoreInfo.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.pnlMoreInfo.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlMoreInfo.Style.GradientAngle = 90;
            this.pnlMoreInfo.TabIndex = 2;
            this.pnlMoreInfo.Text = "Add to this panel \'More Info\' for the page";
            // 
            // tabControlContainer
            // 
            this.tabControlContainer.Controls.Add(this.tpPageContents);
            this.tabControlContainer.Controls.Add(this.tpMoreInfo);
            this.tabControlContainer.Controls.Add(this.ultraTabSharedControlsPage1);
            this.tabControlContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlContainer.Location = new System.Drawing.Point(0, 35);
            this.tabControlContainer.Name = "tabControlContainer";
            this.tabControlContainer.SharedControlsPage = this.ultraTabSharedControlsPage1;
            this.tabControlContainer.Size = new System.Drawing.Size(631, 493);
            this.tabControlContainer.Style = Infragistics.Win.UltraWinTabControl.UltraTabControlStyle.Office2007Ribbon;
            this.tabControlContainer.TabIndex = 0;
            tabWorkForm.TabPage = this.tpPageContents;
            tabWorkForm.Text = "tab1";
            tabMoreInfo.TabPage = this.tpMoreInfo;
            tabMoreInfo.Text = "tab2";
            this.tabControlContainer.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            tabWorkForm,
            tabMoreInfo});
            // 
            // ultraTabSharedControlsPage1
            // 
            this.ultraTabSharedControlsPage1.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            this.ultraTabSharedControlsPage1.Size = new System.Drawing.Size(631, 493);
            // 
            // PnlTop
            // 
            this.PnlTop.BackColor = System.Drawing.Color.Transparent;
            this.PnlTop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.PnlTop.Controls.Add(this.LblTitle);
            this.PnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.PnlTop.Location = new System.Drawing.Point(0, 0);
            this.PnlTop.Name = "PnlTop";
            this.PnlTop.Size = new System.Drawing.Size(631, 35);
            this.PnlTop.TabIndex = 0;
            // 
            // LblTitle
            // 
            this.LblTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LblTitle.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblTitle.Location = new System.Drawing.Point(0, 0);
            this.LblTitle.Name = "LblTitle";
            this.LblTitle.Size = new System.Drawing.Size(631, 35);
            this.LblTitle.TabIndex = 1;
            this.LblTitle.Text = "Title";
            // 
            // ErrorProviderInfo
            // 
            this.ErrorProviderInfo.AlertMode = PrireNor.PM.UI.Controls.Common.EErrorProviderAlert.Ballon;
            this.ErrorProviderInfo.ContainerControl = this;
            this.ErrorProviderInfo.Icon = ((System.Drawing.Icon)(resources.GetObject("ErrorProviderInfo.Icon")));
            // 
            // CtrlWizardPage
            // 
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.tabControlContainer);
            this.Controls.Add(this.PnlTop);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "CtrlWizardPage";
            this.Size = new System.Drawing.Size(631, 528);
            this.VisibleChanged += new System.EventHandler(this.CtrlWizardPage_VisibleChanged);
            this.tpPageContents.ResumeLayout(false);
            this.tpMoreInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabControlContainer)).EndInit();
            this.tabControlContainer.ResumeLayout(false);
            this.PnlTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProviderInfo)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region Events Methods

        public virtual void OnHidePage(object sender, EventArgs e)
        {
        }

        public virtual void OnShowPage(object sender, EventArgs e)
        {
        }

        public virtual void OnLoadPage(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Event to validte when BtnNext clicked on the wizard
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void OnValidateNext(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Event to validte when BtnBack clicked on the wizard
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void OnValidateBack(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Event to validate when BtnCancel clicked on the wizard
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void OnValidateCancel(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Event to validate when BtnFinish clicked on the wizard
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void OnValidateFinish(object sender, CancelEventArgs e)
        {
        }

        #endregion

        #region Methods

        protected CtrlWizardPage m_ctPreviousPage;
        protected CtrlWizardPage m_ctNextPage;

        protected CtrlErrorProviderInfo ErrorProviderInfo;


        /// <summary>
        /// Null until the page is attached; every member here that talks to the wizard checks it
        /// first, except ParentWizard, which just returns it.
        /// </summary>
        internal CtrlWizard Wizard;

        #endregion

        /// <summary>
        /// Event cause when page change visibility
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CtrlWizardPage_VisibleChanged(object sender, EventArgs e)
        {
            // Visibility changes are ignored while the page is unattached, so a page shown outside
            // a wizard stays unloaded until it becomes visible under one.
            if (Wizard == null)
                return;
            //Invocar otros eventos si es el caso
            if (!m_bIsPostBack)
            {
                // Before the first load, any visibility change that is not a showing as the
                // current page is ignored, so HidePage cannot be raised before LoadPage.
                if (Visible && Wizard.CurrentPage == this)
                {
                    // Set before raising LoadPage, so any visibility change triggered by load
                    // handlers goes to the ShowPage/HidePage branch instead of loading again.
                    this.m_bIsPostBack = true;
                    LoadPage(sender, e);
                    // The page takes focus, then pushes its stored button flags to the wizard;
                    // later showings do not push them again.
                    this.Select();
                    Wizard.EnabledBack = this.EnabledBack;
                    Wizard.EnabledCancel = this.EnabledCancel;
                    Wizard.EnabledFinish = this.EnabledFinish;
                    Wizard.EnabledNext = this.EnabledNext;
                }
            }
            else
            {
                if (Visible && Wizard.CurrentPage == this)
                {
                    ShowPage(sender, e);
                }

                // Compared against CurrentPage, so a page hidden after the wizard has already
                // switched CurrentPage elsewhere does not raise HidePage.
                if (!Visible && Wizard.CurrentPage == this)
                {
                    HidePage(sender, e);
                }
            }
        }
    }
}
