using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Vision.Forms.Wizard.View
{
    /// <summary>
    /// Represents a page of the Wizard Control
    /// </summary>
    [ToolboxItem(false)]
    public class CtrlWizardPage : UserControl
    {
        /// <summary>
        /// Text shown in the "summary" of pages
        /// </summary>
        string _stepTitle = "";

        /// <summary>
        /// Reference of the "Owner" of this control
        /// </summary>
        private CtrlWizard _ownerWizard;

        /// <summary>
        /// Indicates wheter to show or not the buttons
        /// </summary>
        private bool _showButtons = true;

        /// <summary>
        /// Indicates wheter to enable or not to cancel the procress
        /// </summary>
        private bool _enableCancel;
        /// <summary>
        /// Indicates wheter to enable or not to close the process
        /// </summary>
        private bool _enableClose;
        /// <summary>
        /// Indicates wheter to show or not the final message
        /// </summary>
        private bool _enableSummary;
        /// <summary>
        /// Indicates wheter to enable or not to finalize the procedure
        /// </summary>
        private bool _enableFinish;
        /// <summary>
        /// Starts false, unlike back and next; setting EnabledFinish to true makes it true.
        /// </summary>
        private bool _visibleFinish;

        /// <summary>
        /// Indicates wheter to enable or not to back to the previous page
        /// </summary>
        private bool _enableBack = true;
        /// <summary>
        /// Indicates wheter to enable or not to go to the next page
        /// </summary>
        private bool _enableNext = true;

        /// <summary>
        /// Indicates wheter to show or not the back button
        /// </summary>
        private bool _visibleBack = true;
        /// <summary>
        /// Indicates wheter to show or not the next button
        /// </summary>
        private bool _visibleNext = true;

        private bool _changeNextButtonTextToFinish;
        private bool _changeFinishButtonTextToClose;
        /// <summary>
        /// Null means Key returns the hash-code fallback.
        /// </summary>
        private string _key;

        private IContainer components;
        private Vision.Forms.Controls.CTransparentPanel uiPnlTop;
        private Infragistics.Win.UltraWinTabControl.UltraTabControl uiTabControlContainer;
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage uiTabSharedControlsPage1;
        private DevComponents.DotNetBar.LabelX uiLblTitle;
        protected DevComponents.DotNetBar.Controls.GroupPanel pnlPageContents;
        protected Infragistics.Win.UltraWinTabControl.UltraTabPageControl tpPageContents;
        protected Infragistics.Win.UltraWinTabControl.UltraTabPageControl tpMoreInfo;
        protected DevComponents.DotNetBar.PanelEx pnlMoreInfo;
        protected Vision.Forms.Controls.CtrlErrorProviderInfo ErrorProviderInfo;

        /// <summary>
        /// Default constructor
        /// </summary>
        public CtrlWizardPage()
        {
            // Must run first, because every control field used below is created here.
            InitializeComponent();
            // Re-applies a semi-transparent white background: alpha 150 of 255 gives about 59%
            // opacity. The border types are set to None, so the 1-pixel border widths from
            // InitializeComponent draw nothing.
            pnlPageContents.Style.BackColor = Color.FromArgb(150, 255, 255, 255);
            pnlPageContents.Style.BackColor2 = Color.FromArgb(150, 255, 255, 255);
            pnlPageContents.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            pnlPageContents.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.None;
            pnlPageContents.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.None;
            pnlPageContents.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.None;
            pnlPageContents.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.None;
            pnlPageContents.Style.Border = DevComponents.DotNetBar.eStyleBorderType.None;
        }

        public string Key
        {
            // When no key was set, the key falls back to the hash code as text. That value is
            // computed on each read and never stored, and hash codes are not guaranteed to differ
            // between pages. Setting null restores the fallback.
            get { return _key ?? GetHashCode().ToString(); }
            set { _key = value; }
        }

        #region Properties of the Control

        /// <summary>
        /// Gets or sets the text shown in the "header" of the page
        /// </summary>
        [Category("Wizard"), Browsable(true), Localizable(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        DefaultValue("[The Title...]")]
        public string Title
        {
            get { return uiLblTitle.Text; }
            set
            {
                uiLblTitle.Text = value;
                // The step title is filled from the title only while it is null or empty, so the
                // first non-empty title sticks and later title changes leave it alone. Setting
                // TitleInSteps before Title keeps the explicit value.
                if (String.IsNullOrEmpty(_stepTitle))
                {
                    _stepTitle = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the font of the title
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Browsable(true), Category("Wizard")]
        public Font TitleFont
        {
            get { return uiLblTitle.Font; }
            set { uiLblTitle.Font = value; }
        }

        /// <summary>
        /// Gets or sets the text shown in the corresponding wizard "page summary"
        /// </summary>
        [Category("Wizard"), Browsable(true), Localizable(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string TitleInSteps
        {
            get { return _stepTitle; }
            set { _stepTitle = value; }
        }

        /// <summary>
        /// Gets the reference of the wizard that owns this control
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public CtrlWizard OwnerWizard
        {
            get { return _ownerWizard; }
        }

        /// <summary>
        /// For internal use only
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        internal CtrlWizard OwnerWizardInternal
        {
            // Write-only and internal, so only code in this assembly attaches the owner;
            // OwnerWizard stays null until then.
            set { _ownerWizard = value; }
        }

        /// <summary>
        /// Gets or sets the value that indicates wheter to show or not the top panel
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Browsable(true), Category("Wizard")]
        public bool HidePnlTop
        {
            // Inverted view of the top panel's visibility: true means the panel is hidden.
            get { return !uiPnlTop.Visible; }
            set { uiPnlTop.Visible = !value; }
        }

        /// <summary>
        /// Gets the panel to show more info to the user
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public DevComponents.DotNetBar.PanelEx PanelMoreInfo
        {
            get { return pnlMoreInfo; }
        }

        /// <summary>
        /// Gets or sets the value that indicates wheter to show or not the wizard buttons and the separator
        /// </summary>
        [Category("Wizard")]
        public bool ShowButtons
        {
            get { return _showButtons; }
            set
            {
                _showButtons = value;
                // Each setter stores the value first and pushes it to the owner only when
                // attached. Values set before attachment are applied by SetAsCurrentPage.
                if (_ownerWizard != null) _ownerWizard.ShowButtons = value;
            }
        }
        /// <summary>
        /// Gets or sets the value that indicates wheter to enable or not to go to the previous page
        /// </summary>
        [Category("Wizard")]
        public bool EnabledBack
        {
            get { return _enableBack; }
            set
            {
                _enableBack = value;
                // Enabling back also marks the button visible, but disabling never hides it. Only
                // EnabledBack is pushed here; the visibility change reaches the owner at the next
                // SetAsCurrentPage.
                if (value) _visibleBack = true;
                if (_ownerWizard != null) _ownerWizard.EnabledBack = value;
            }
        }
        /// <summary>
        /// Gets or sets the value that indicates wheter to enable or not the 'cancel' button
        /// </summary>
        [Category("Wizard")]
        public bool EnabledCancel
        {
            get { return _enableCancel; }
            set
            {
                _enableCancel = value;
                if (_ownerWizard != null) _ownerWizard.EnabledCancel = value;
            }
        }

        /// <summary>
        /// Gets or sets the value that indicates wheter to enable or not the close button
        /// </summary>
        [Browsable(false)]
        public bool EnabledClose
        {
            get { return _enableClose; }
            set
            {
                _enableClose = value;
                if (_ownerWizard != null) _ownerWizard.EnabledClose = value;
            }
        }

        /// <summary>
        /// Gets or sets the value that indicates wheter to show or not the last summary
        /// </summary>
        [Browsable(false)]
        public bool EnabledSummary
        {
            get { return _enableSummary; }
            set
            {
                _enableSummary = value;
                if (_ownerWizard != null) _ownerWizard.EnabledSummary = value;
            }
        }
        /// <summary>
        /// Gets or sets the value that indicates wheter to enable or not to finish the wizard
        /// </summary>
        [Category("Wizard")]
        public bool EnabledFinish
        {
            get { return _enableFinish; }
            set
            {
                _enableFinish = value;
                // Same rule as back: enabling finish marks it visible locally, and the visible
                // flag reaches the owner only through SetAsCurrentPage.
                if (value) _visibleFinish = true;
                if (_ownerWizard != null) _ownerWizard.EnabledFinish = value;
            }
        }

        /// <summary>
        /// Gets or sets the value that indicates wheter to go to the next page
        /// </summary>
        [Category("Wizard")]
        public bool EnabledNext
        {
            get { return _enableNext; }
            set
            {
                _enableNext = value;
                // Same rule as back: enabling next marks it visible locally, and the visible flag
                // reaches the owner only through SetAsCurrentPage.
                if (value) _visibleNext = true;
                if (_ownerWizard != null) _ownerWizard.EnabledNext = value;
            }
        }
        /// <summary>
        /// Gets or sets the value that indicates wheter to show or not the back button
        /// </summary>
        [Category("Wizard")]
        public bool VisibleBack
        {
            get { return _visibleBack; }
            set
            {
                _visibleBack = value;
                if (_ownerWizard != null) _ownerWizard.VisibleBack = value;
            }
        }
        /// <summary>
        /// Gets or sets the value that indicates wheter to show or not the next button
        /// </summary>
        [Category("Wizard")]
        public bool VisibledNext
        {
            get { return _visibleNext; }
            set
            {
                _visibleNext = value;
                if (_ownerWizard != null) _ownerWizard.VisibleNext = value;
            }
        }

        /// <summary>
        /// Gets or sets the value that indicates wheter to show or not the finish button
        /// </summary>
        [Category("Wizard")]
        public bool VisibleFinish
        {
            get { return _visibleFinish; }
            set
            {
                _visibleFinish = value;
                if (_ownerWizard != null) _ownerWizard.VisibleFinish = value;
            }
        }

        /// <summary>
        /// Gets or sets the value indicating wheter to change the next button´s text to finish
        /// </summary>
        [Category("Wizard")]
        public bool ChangeNextButtonTextToFinish
        {
            get { return _changeNextButtonTextToFinish; }
            set
            {
                // Unlike the other flags, this is not pushed to the owner at once; it takes effect
                // only through SetAsCurrentPage.
                _changeNextButtonTextToFinish = value;
            }
        }

        /// <summary>
        /// Gets or sets the value indicating wheter to change the finish button´s text to close
        /// </summary>
        [Category("Wizard")]
        public bool ChangeFinishButtonTextToClose
        {
            get { return _changeFinishButtonTextToClose; }
            set
            {
                _changeFinishButtonTextToClose = value;
            }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Sets this control as the current one if it's visible at this time
        /// </summary>
        internal void SetAsCurrentPage()
        {
            // Does nothing unless the page has an owner, is visible and is the owner's current
            // page. It then copies every stored button flag to the owner, so the owner's buttons
            // always reflect this page rather than the page shown before.
            if (_ownerWizard == null) return;

            if (Visible)
                if (_ownerWizard.CurrentStepPage == this)
                {
                    Select();
                    _ownerWizard.EnabledBack = EnabledBack;
                    _ownerWizard.VisibleBack = VisibleBack;
                    _ownerWizard.EnabledNext = EnabledNext;
                    _ownerWizard.VisibleNext = VisibledNext;
                    _ownerWizard.EnabledSummary = EnabledSummary;
                    _ownerWizard.EnabledFinish = EnabledFinish;
                    _ownerWizard.VisibleFinish = VisibleFinish;
                    _ownerWizard.EnabledCancel = EnabledCancel;
                    _ownerWizard.EnabledClose = EnabledClose;
                    _ownerWizard.ShowButtons = ShowButtons;
                    _ownerWizard.ChangeNextButtonTextToFinish = ChangeNextButtonTextToFinish;
                    _ownerWizard.ChangeFinishButtonTextToClose = ChangeFinishButtonTextToClose;
                }
        }
        #endregion

        #region Virtuals Methods
        /// <summary>
        /// Used to make any particular change when the user clicks the 'go back' button
        /// </summary>
        public virtual void OnBack()
        {
        }

        /// <summary>
        /// Used to make any particular validation when the user clicks the 'go to next' button
        /// </summary>
        /// <param name="reason">A message indicating if there are validation errors</param>
        public virtual bool ValidateNext(out string reason)
        {
            // The default accepts. Overrides return false to block moving on and put the message
            // in reason.
            reason = string.Empty;
            return true;
        }

        /// <summary>
        /// Used to make any particular validation when the user clicks the 'finish' button
        /// </summary>
        /// <param name="reason">A message indicating if there are validation errors</param>
        public virtual bool ValidateFinish(out string reason)
        {
            // The default accepts. Overrides return false to block finishing and put the message
            // in reason.
            reason = string.Empty;
            return true;
        }

        /// <summary>
        /// Used to make any particular change when the user clicks the 'cancel' button
        /// </summary>
        public virtual void OnCancel()
        {
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // ErrorProviderInfo is created with this container, so disposing the container
            // disposes it as well.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout: the 35-pixel top panel is docked top and the tab container fills the rest, so
        /// 528 - 35 = 493 pixels of height are left for the page contents.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab2 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtrlWizardPage));
            this.tpPageContents = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.pnlPageContents = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.tpMoreInfo = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.pnlMoreInfo = new DevComponents.DotNetBar.PanelEx();
            this.uiTabControlContainer = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.uiTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.uiPnlTop = new Vision.Forms.Controls.CTransparentPanel();
            this.uiLblTitle = new DevComponents.DotNetBar.LabelX();
            this.ErrorProviderInfo = new Vision.Forms.Controls.CtrlErrorProviderInfo(this.components);
            this.tpPageContents.SuspendLayout();
            this.tpMoreInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiTabControlContainer)).BeginInit();
            this.uiTabControlContainer.SuspendLayout();
            this.uiPnlTop.SuspendLayout();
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
            this.pnlPageContents.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlPageContents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPageContents.DrawTitleBox = false;
            this.pnlPageContents.Location = new System.Drawing.Point(0, 0);
            this.pnlPageContents.Name = "pnlPageContents";
            this.pnlPageContents.Size = new System.Drawing.Size(631, 493);
            this.pnlPageContents.Style.BackColor = System.Drawing.Color.FromArgb(150, 255, 255, 255);
            this.pnlPageContents.Style.BackColor2 = System.Drawing.Color.FromArgb(150, 255, 255, 255);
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
            this.pnlMoreInfo.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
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
            this.pnlMoreInfo.Text = "Add to this panel 'More Info' for the page";
            // 
            // uiTabControlContainer
            // 
            this.uiTabControlContainer.Controls.Add(this.tpPageContents);
            this.uiTabControlContainer.Controls.Add(this.tpMoreInfo);
            this.uiTabControlContainer.Controls.Add(this.uiTabSharedControlsPage1);
            this.uiTabControlContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiTabControlContainer.Location = new System.Drawing.Point(0, 35);
            this.uiTabControlContainer.Name = "uiTabControlContainer";
            this.uiTabControlContainer.SharedControlsPage = this.uiTabSharedControlsPage1;
            this.uiTabControlContainer.Size = new System.Drawing.Size(631, 493);
            this.uiTabControlContainer.Style = Infragistics.Win.UltraWinTabControl.UltraTabControlStyle.Wizard;
            this.uiTabControlContainer.TabIndex = 0;
            ultraTab1.TabPage = this.tpPageContents;
            ultraTab1.Text = "tab1";
            ultraTab2.TabPage = this.tpMoreInfo;
            ultraTab2.Text = "tab2";
            this.uiTabControlContainer.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1,
            ultraTab2});
            // 
            // uiTabSharedControlsPage1
            // 
            this.uiTabSharedControlsPage1.Location = new System.Drawing.Point(-10000, -10000);
            this.uiTabSharedControlsPage1.Name = "uiTabSharedControlsPage1";
            this.uiTabSharedControlsPage1.Size = new System.Drawing.Size(631, 493);
            // 
            // uiPnlTop
            // 
            this.uiPnlTop.BackColor = System.Drawing.Color.Transparent;
            this.uiPnlTop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.uiPnlTop.Controls.Add(this.uiLblTitle);
            this.uiPnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.uiPnlTop.Location = new System.Drawing.Point(0, 0);
            this.uiPnlTop.Name = "uiPnlTop";
            this.uiPnlTop.Size = new System.Drawing.Size(631, 35);
            this.uiPnlTop.TabIndex = 0;
            // 
            // uiLblTitle
            // 
            this.uiLblTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiLblTitle.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Bold);
            this.uiLblTitle.Location = new System.Drawing.Point(0, 0);
            this.uiLblTitle.Name = "uiLblTitle";
            this.uiLblTitle.Size = new System.Drawing.Size(631, 35);
            this.uiLblTitle.TabIndex = 1;
            this.uiLblTitle.Text = "Title";
            // 
            // ErrorProviderInfo
            // 
            this.ErrorProviderInfo.AlertMode = Vision.Forms.Controls.EErrorProviderAlert.Ballon;
            this.ErrorProviderInfo.ContainerControl = this;
            this.ErrorProviderInfo.Icon = ((System.Drawing.Icon)(resources.GetObject("ErrorProviderInfo.Icon")));
            // 
            // CtrlWizardPage
            // 
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.uiTabControlContainer);
            this.Controls.Add(this.uiPnlTop);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "CtrlWizardPage";
            this.Size = new System.Drawing.Size(631, 528);
            this.tpPageContents.ResumeLayout(false);
            this.tpMoreInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uiTabControlContainer)).EndInit();
            this.uiTabControlContainer.ResumeLayout(false);
            this.uiPnlTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProviderInfo)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
