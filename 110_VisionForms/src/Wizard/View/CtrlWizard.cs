/*
 * Hosts a step-by-step wizard inside a form, with step labels in a left panel, the current page in
 * a fill panel, and Back, Next, Summary, Finish, Cancel and Close buttons along the bottom.
 * Navigation is handed to an IWizardController passed to Initialize, which must be called before
 * the control loads, because the Load handler asks that controller for the first page. The Next
 * and Finish handlers validate the current page, copy its answers into the model, let the
 * controller validate as well, and only then move on. SetCurrentPage is the only code here that
 * swaps the page in the fill panel; it also updates the controller's CurrentStepView, highlights
 * the matching step label and raises PageChangedInternal. A Closing handler on the host form can
 * veto the close or ask the user to confirm it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Vision.Forms.Wizard.Controller;
using Vision.Forms.Controls;

namespace Vision.Forms.Wizard.View
{
    [ToolboxItem(true)]
    public partial class CtrlWizard : UserControl
    {
        #region Fields

        // Steps
        bool _showSteps = true;
        /// <summary>
        /// Backing values for the Show* properties; each setter stores the value and toggles its
        /// panel, and each getter reads only the field, not the panel's current Visible state.
        /// </summary>
        bool _showLeftPanel = true;
        bool _showButtons = true;
        bool _showPanelButtons = true;

        /// <summary>
        /// Set only by Initialize and null until then; almost every handler below dereferences it
        /// without a check.
        /// </summary>
        IWizardController _controller;
        /// <summary>
        /// The page currently docked in uiPnlFill; only SetCurrentPage replaces it.
        /// </summary>
        CtrlWizardPage _currentStepPage;

        /// <summary>
        /// Read by the Finish, Close and Cancel paths to decide whether to ask a Yes/No question
        /// before acting.
        /// </summary>
        bool _showFinalMessage;
        bool _showCloseMessage;
        bool _showCancelMessage;

        /// <summary>
        /// Question texts shown in those Yes/No prompts.
        /// </summary>
        string _finalMessage;
        string _cancelMessage;
        string _closeMessage;

        /// <summary>
        /// Reads the same resources as the designer, so the localized Next, Finish and Close
        /// captions can be fetched again at run time by the ChangeXxxTextToYyy setters.
        /// </summary>
        ComponentResourceManager resources = new ComponentResourceManager(typeof(CtrlWizard));

        #endregion

        #region Events

        /// <summary>
        /// Raised by SetCurrentPage after a new page has been loaded and marked current, carrying
        /// both the old and the new page.
        /// </summary>
        internal event EventHandler<PageChangeEventArgs> PageChangedInternal;
        private void OnPageChangedInternal(PageChangeEventArgs e)
        {
            // Without a subscriber the delegate is null, so it is invoked only when at least one
            // handler is attached.
            if (PageChangedInternal != null)
                PageChangedInternal(this, e);
        }

        #endregion

        #region Properties & PropertiesEvents

        /// <summary>
        /// The button caption properties are plain pass-throughs; they are hidden from the designer
        /// and not serialized, so the designed captions come from the resource file.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string BackButtonText
        {
            set
            {
                this.uiBtnBack.Text = value;
            }
            get
            {
                return this.uiBtnBack.Text;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string CancelButtonText
        {
            set
            {
                this.uiBtnCancel.Text = value;
            }
            get
            {
                return this.uiBtnCancel.Text;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string CloseButtonText
        {
            set
            {
                this.uiBtnClose.Text = value;
            }
            get
            {
                return this.uiBtnClose.Text;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string FinishButtonText
        {
            set
            {
                this.uiBtnFinish.Text = value;
            }
            get
            {
                return this.uiBtnFinish.Text;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string NextButtonText
        {
            set
            {
                this.uiBtnNext.Text = value;
            }
            get
            {
                return this.uiBtnNext.Text;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string SummaryButtonText
        {
            set
            {
                this.uiBtnSummary.Text = value;
            }
            get
            {
                return this.uiBtnSummary.Text;
            }
        }

        /// <summary>
        /// Read-only; it changes only when SetCurrentPage swaps pages.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CtrlWizardPage CurrentStepPage
        {
            get
            {
                return _currentStepPage;
            }
        }

        /// <summary>
        /// Enabling also shows the button, but disabling leaves it visible and greyed out.
        /// </summary>
        [Browsable(false)]
        public bool EnabledBack
        {
            get { return this.uiBtnBack.Enabled; }
            set
            {
                this.uiBtnBack.Enabled = value;
                if (value)
                    this.VisibleBack = true;
            }
        }

        /// <summary>
        /// Visibility and enabled state move together here, and ParentForm_Closing reads this value
        /// to decide whether the host form may close at all.
        /// </summary>
        [Browsable(false)]
        public bool EnabledCancel
        {
            get { return this.uiBtnCancel.Enabled; }
            set
            {
                this.uiPnlCancel.Visible = this.uiBtnCancel.Visible = this.uiBtnCancel.Enabled = value;
            }
        }

        [Browsable(false)]
        public bool EnabledFinish
        {
            get { return this.uiBtnFinish.Enabled; }
            set
            {
                this.uiBtnFinish.Enabled = value;
                if (value)
                    this.VisibleFinish = true;
            }
        }

        /// <summary>
        /// The getter reports whether the Close button is visible, not whether it is enabled; the
        /// setter shows or hides the wrapper panel and the button together.
        /// </summary>
        [Browsable(false)]
        public bool EnabledClose
        {
            get { return this.uiBtnClose.Visible; }
            set { this.uiPnlClose.Visible = this.uiPnlClose.Visible = this.uiBtnClose.Visible = this.uiBtnClose.Enabled = value; }
        }

        /// <summary>
        /// Like EnabledClose, the getter reports visibility; BtnSummary_Click sets this to false
        /// once the summary is shown.
        /// </summary>
        [Browsable(false)]
        public bool EnabledSummary
        {
            get { return this.uiBtnSummary.Visible; }
            set { this.uiPnlSummary.Visible = this.uiBtnSummary.Visible = this.uiBtnSummary.Enabled = value; }
        }

        [Browsable(false)]
        public bool EnabledNext
        {
            get { return this.uiBtnNext.Enabled; }
            set
            {
                this.uiBtnNext.Enabled = value;
                if (value)
                    this.VisibleNext = true;
            }
        }

        /// <summary>
        /// Hides the wrapper panel together with the button, so the panel is not left behind when
        /// the button disappears.
        /// </summary>
        [Browsable(false)]
        public bool VisibleBack
        {
            get { return this.uiBtnBack.Visible; }
            set
            {
                this.uiPnlBack.Visible = this.uiBtnBack.Visible = value;
            }
        }

        [Browsable(false)]
        public bool VisibleNext
        {
            get { return this.uiBtnNext.Visible; }
            set
            {
                this.uiPnlNext.Visible = this.uiBtnNext.Visible = value;
            }
        }

        [Browsable(false)]
        public bool VisibleFinish
        {
            get { return this.uiBtnFinish.Visible; }
            set
            {
                this.uiPnlFinish.Visible = this.uiBtnFinish.Visible = value;
            }
        }

        /// <summary>
        /// Flags only; nothing is shown until a Finish, Close or Cancel handler checks them.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool ShowFinalMessage
        {
            set { this._showFinalMessage = value; }
            get { return this._showFinalMessage; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool ShowCloseMessage
        {
            set { this._showCloseMessage = value; }
            get { return this._showCloseMessage; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool ShowCancelMessage
        {
            set { this._showCancelMessage = value; }
            get { return this._showCancelMessage; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string FinalMessage
        {
            set { this._finalMessage = value; }
            get { return this._finalMessage; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string CloseMessage
        {
            set { this._closeMessage = value; }
            get { return this._closeMessage; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string CancelMessage
        {
            set { this._cancelMessage = value; }
            get { return this._cancelMessage; }
        }

        /// <summary>
        /// Browsable and serialized, so a value chosen in the designer is written to the form's
        /// code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public bool ShowSteps
        {
            get { return _showSteps; }
            set
            {
                this._showSteps = value;
                this.uiPnlItemSteps.Visible = value;
            }
        }

        /// <summary>
        /// DefaultValue(true) means the designer writes this property only when it is false; hiding
        /// it removes the step list and the 128x128 picture together.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        [DefaultValue(true)]
        public bool ShowLeftPanel
        {
            get { return _showLeftPanel; }
            set
            {
                this._showLeftPanel = value;
                this.uiPnlLeft.Visible = value;
            }
        }

        /// <summary>
        /// Hides only the inner row of buttons; ShowPanelButtons hides the whole bottom strip.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public bool ShowButtons
        {
            get { return _showButtons; }
            set
            {
                this._showButtons = value;
                this.uiPnlButtonsInternal.Visible = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public bool ShowPanelButtons
        {
            get { return _showPanelButtons; }
            set
            {
                this._showPanelButtons = value;
                this.uiPnlButtons.Visible = value;
            }
        }

        /// <summary>
        /// With no current page this returns a new, empty PanelEx on every call, which is not added
        /// to any container.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DevComponents.DotNetBar.PanelEx PanelMoreInfo
        {
            get
            {
                if (CurrentStepPage != null)
                    return CurrentStepPage.PanelMoreInfo;
                else
                    return new DevComponents.DotNetBar.PanelEx();
            }
        }

        /// <summary>
        /// Hidden from the property grid but still serialized, so a background set in code is kept.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override Image BackgroundImage
        {
            get { return base.BackgroundImage; }
            set { base.BackgroundImage = value; }
        }

        /// <summary>
        /// Maps to the picture box in the left panel, not to the control's own background.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public Image BackgroundImageWizard
        {
            get { return this.uiBackgroundImage.Image as Image; }
            set { this.uiBackgroundImage.Image = value; }
        }

        /// <summary>
        /// Read-only; the controller is supplied through Initialize.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IWizardController Controller
        {
            get { return _controller; }
        }

        /// <summary>
        /// Write-only; true makes the Next button show the localized Finish caption, false restores
        /// the Next caption, both read from the resource file.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool ChangeNextButtonTextToFinish
        {
            set 
            { 
                if(value)
                    this.NextButtonText = resources.GetString("uiBtnFinish.Text");
                else
                    this.NextButtonText = resources.GetString("uiBtnNext.Text");
            }
        }

        /// <summary>
        /// Write-only; true puts the Close caption on the Finish button, false restores its own
        /// caption.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool ChangeFinishButtonTextToClose
        {
            set 
            {
                if (value)
                    this.FinishButtonText = resources.GetString("uiBtnClose.Text");
                else
                    this.FinishButtonText = resources.GetString("uiBtnFinish.Text");
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CtrlWizard"/> class.
        /// </summary>
        public CtrlWizard()
        {
            // The designer adds sample step labels to the steps panel; clearing them leaves only
            // the labels added later through AddStep.
            InitializeComponent();
            //Init Steps Panel
            this.uiPnlItemSteps.Items.Clear();
        }

        #endregion

        #region Events

        /// <summary>
        /// Hooks the host form's Closing event and then loads the first page, so Initialize must
        /// already have supplied the controller.
        /// </summary>
        private void CtrlWizard_Load(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = false;
            // FindForm returns null while the control is not yet on a form, in which case no close
            // handling is attached.
            Form form = this.FindForm();
            if (form != null)
                form.Closing += new CancelEventHandler(ParentForm_Closing);
            // In the designer there is no controller, so the first page is loaded only at run
            // time.
            if (!this.DesignMode)
                this.DoFirst();
        }

        #endregion

        #region Manage Events

        /// <summary>
        /// Shows the controller's first step and hides Back on it, since there is no earlier page.
        /// </summary>
        internal void DoFirst()
        {
            IWizardStepView firstStepView = _controller.GetFirstStepView();
            this.SetCurrentPage(firstStepView);
            // SetCurrentPage does not change _currentStepPage when the first view is null, so this
            // guard avoids touching a missing page.
            if (_currentStepPage != null)
                _currentStepPage.VisibleBack = false;
        }

        /// <summary>
        /// Back skips validation: the page runs its own OnBack, then the controller supplies the
        /// previous view.
        /// </summary>
        internal void BtnBack_Click(object sender, System.EventArgs e)
        {
            _currentStepPage.OnBack();
            this.SetCurrentPage(_controller.GetPreviousStepView());
        }

        /// <summary>
        /// Moves forward only when both the page and the controller accept the data; otherwise it
        /// shows the error text, if any.
        /// </summary>
        internal void BtnNext_Click(object sender, System.EventArgs e)
        {
            bool isValid = false;
            string errorMsg = string.Empty;
            //Valida la informacion de la pagina
            if (_currentStepPage != null)
                isValid = _currentStepPage.ValidateNext(out errorMsg);
            //Pone la respuesta en el viewmodel
            if (isValid)
            {
                ((IWizardStepView)_currentStepPage).SetResponseToModel();
                // The controller validates after SetResponseToModel, so it sees the answers just
                // copied from the page.
                isValid = _controller.ValidateNext(out errorMsg);
                if (isValid)
                {
                    this.SetCurrentPage(_controller.GetNextStepView());
                }
            }
            // Si son errores de validacion se muestra un MessageBox
            if (!isValid && !String.IsNullOrEmpty(errorMsg))
            {
                // No current page leaves isValid false and errorMsg empty, so that case advances
                // nothing and shows nothing.
                MessageBoxVision.Show(this, errorMsg, "Next", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Uses the same two-stage validation as Next, then optionally asks for confirmation before
        /// running the finish logic.
        /// </summary>
        internal void BtnFinish_Click(object sender, System.EventArgs e)
        {
            bool isFinished = false;
            string errorMsg = string.Empty;
            //Valida la informacion de la pagina
            if (_currentStepPage != null)
                isFinished = _currentStepPage.ValidateFinish(out errorMsg);
            //Pone la respuesta en el viewmodel
            if (isFinished)
            {
                ((IWizardStepView)_currentStepPage).SetResponseToModel();
                isFinished = _controller.ValidateFinish(out errorMsg);
                if (isFinished)
                {
                    // Answering No clears isFinished, so the wizard stays open on the current
                    // page.
                    if (this.ShowFinalMessage)
                    {
                        DialogResult dr = MessageBoxVision.Show(this, FinalMessage, "Final", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (dr == DialogResult.Yes)
                            this.ExecuteFinish();
                        else
                            isFinished = false;
                    }
                    else
                    {
                        //Ejecuta el finishtruct de la aplicación
                        this.ExecuteFinish();
                    }
                }
            }
            // Si son errores de validacion se muestra un MessageBox
            if (!isFinished)
            {
                // A failure with an empty message is silent; a success closes the form only when
                // no finish viewer or summary page will be shown next.
                if(!String.IsNullOrEmpty(errorMsg))
                    MessageBoxVision.Show(this, errorMsg, "Final", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
                if (!_controller.UseFinishViewer && !_controller.UseSummaryPage)
                    this.CloseWizard();
        }

        /// <summary>
        /// Chooses one of three finish modes: the finish viewer takes priority over the summary
        /// page, and with neither the controller's OnFinish is simply called.
        /// </summary>
        private void ExecuteFinish()
        {
            if (_controller.UseFinishViewer)
            {
                //Iniciar finish viewer y setear current page como la de ese inicio de summary
                _controller.StartFinishViewer();
                ((_controller.CurrentStepView as CtrlWizardPage)).EnabledClose = false;
                this.SetCurrentPage(_controller.CurrentStepView);
                return;
            }
            else if (_controller.UseSummaryPage)
            {
                // In summary mode the controller finishes first, then its summary view is shown in
                // place of the current page.
                _controller.OnFinish();//se llama al finish del controller
                CtrlResultSummaryPage crsp = _controller.GetSummaryView() as CtrlResultSummaryPage;
                this.SetCurrentPage(crsp);
                return;
            }
            // Plain mode: only OnFinish runs here, and BtnFinish_Click then closes the form.
            _controller.OnFinish();
        }

        /// <summary>
        /// Ends the wizard with an OK result after a successful finish.
        /// </summary>
        private void CloseWizard()
        {
            Form form = this.FindForm();
            if (form != null)
            {
                //No permitirá mas cancelaciones
                form.Closing -= new CancelEventHandler(ParentForm_Closing);
                
                // Setting DialogResult before Close lets a caller of ShowDialog receive OK.
                form.DialogResult = DialogResult.OK;
                form.Close();
            }
        }

        /// <summary>
        /// Vetoes any close while Cancel is disabled, and otherwise asks for confirmation when
        /// ShowCancelMessage is set; No keeps the form open.
        /// </summary>
        void ParentForm_Closing(object sender, CancelEventArgs e)
        {
            if (!this.EnabledCancel)
            {
                e.Cancel = true;
                return;
            }

            if (this.ShowCancelMessage)
            {
                DialogResult dr = MessageBoxVision.Show(this, CancelMessage, "Cancel", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr == DialogResult.No)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Both branches run the page's OnCancel, then the controller's OnCancel, then close the
        /// form with a Cancel result; the prompt only decides whether that happens.
        /// </summary>
        public void BtnCancel_Click(object sender, System.EventArgs e)
        {
            if (this.ShowCancelMessage)
            {
                DialogResult dr = MessageBoxVision.Show(this, CancelMessage, "Cancel", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr == DialogResult.Yes)
                {
                    //Ejecuta el cancel del current StepView
                    if (_currentStepPage != null)
                        _currentStepPage.OnCancel();
                    //Ejecuta el cancel del controlador de la pagina
                    _controller.OnCancel();
                    // This assumes the control sits on a form, because FindForm is dereferenced
                    // directly.
                    this.FindForm().DialogResult = DialogResult.Cancel;
                    this.FindForm().Close();
                }
            }
            else
            {
                //Ejecuta el cancel del current StepView
                if (_currentStepPage != null)
                    _currentStepPage.OnCancel();
                //Ejecuta el cancel del controlador de la pagina
                _controller.OnCancel();
                this.FindForm().DialogResult = DialogResult.Cancel;
                this.FindForm().Close();
            }
        }

        /// <summary>
        /// Runs the controller's OnClose, then either restarts the wizard through the controller's
        /// DoFirst when GoToFirst is set, or closes the form.
        /// </summary>
        internal void BtnClose_Click(object sender, System.EventArgs e)
        {
            if (this.ShowCloseMessage)
            {
                DialogResult dr = MessageBoxVision.Show(this, CloseMessage, "Close", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr == DialogResult.Yes)
                {
                    //Ejecuta el oncloseview del controlador de la pagina
                    _controller.OnClose();
                    //Ejecuta el DoFirst del controller
                    if (_controller.GoToFirst)
                    {
                        // This is the controller's DoFirst, not this control's, and returning here
                        // keeps the form open.
                        _controller.DoFirst();
                        return;
                    }
                    this.FindForm().Close();
                }
            }
            else
            {
                //Ejecuta el oncloseview del controlador de la pagina
                _controller.OnClose();
                //Ejecuta el DoFirst del controller
                if (_controller.GoToFirst)
                {
                    _controller.DoFirst();
                    return;
                }
                this.FindForm().Close();
            }
        }

        /// <summary>
        /// Shows the controller's summary view, then swaps the Summary button for the Close button.
        /// </summary>
        internal void BtnSummary_Click(object sender, System.EventArgs e)
        {
            this.SetCurrentPage(_controller.GetSummaryView());
            this.EnabledSummary = false;
            this.EnabledClose = true;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Must run before the control loads; every navigation handler depends on the controller
        /// stored here.
        /// </summary>
        public void Initialize(IWizardController controller)
        {
            _controller = controller;
        }

        /// <summary>
        /// Swaps the displayed page when a different view is passed; the same view only refreshes
        /// the step highlight. The view must be a non-null CtrlWizardPage, since it is cast and
        /// dereferenced.
        /// </summary>
        internal void SetCurrentPage(IWizardStepView pageStepView)
        {
            //Si la pagina es diferente a la actual, realizamos las operaciones necesarias
            if (pageStepView != _currentStepPage)
            {
                PageChangeEventArgs pceArgs = new PageChangeEventArgs();
                //Quitamos la pagina actual de la coleccionde controles del panel
                pceArgs.OldPage = _currentStepPage;
                // Removing the old page first keeps exactly one page in the fill panel.
                if (_currentStepPage != null)
                    this.uiPnlFill.Controls.Remove(_currentStepPage);
                //Cambiamos la pagina actual
                _currentStepPage = (CtrlWizardPage)pageStepView;
                // The page fills the panel and gets a reference back to this wizard before it is
                // shown.
                _currentStepPage.Dock = DockStyle.Fill;
                _currentStepPage.OwnerWizardInternal = this;
                // Keeps the controller's CurrentStepView equal to the page now on screen.
                _controller.CurrentStepView = pageStepView;

                // A complex view is linked to its own step controller before the page loads.
                if (pageStepView is IWizardStepViewComplex)
                {
                    ((IWizardStepViewComplex)pageStepView).StepControllerInternal.ViewInternal = (IWizardStepViewComplex)pageStepView;
                }

                //Ponemos la pagina actual en la coleccion de controles del panel    
                this.uiPnlFill.Controls.Add(_currentStepPage);

                // OnLoadPage runs before IsPostBack is set to true, so a page can tell its first
                // load from later ones.
                pageStepView.OnLoadPage();
                pageStepView.IsPostBack = true;
                _currentStepPage.SetAsCurrentPage();
                pceArgs.CurrentPage = _currentStepPage;
                OnPageChangedInternal(pceArgs);
            }
            // Runs even when the page did not change, so the step labels always match the current
            // page.
            ChangeStep(_currentStepPage);
        }

        /// <summary>
        /// Adds one step label named "lblStep_" plus the key, captioned with customName or the key
        /// when customName is null or empty; ChangeStep later finds labels by that name.
        /// </summary>
        public void AddStep(string key, string customName)
        {
            DevComponents.DotNetBar.LabelItem lblStep = new DevComponents.DotNetBar.LabelItem();
            lblStep.BackColor = System.Drawing.Color.Transparent;
            lblStep.BorderSide = DevComponents.DotNetBar.eBorderSide.None;
            lblStep.BorderType = DevComponents.DotNetBar.eBorderType.None;
            lblStep.ImageIndex = 0;
            lblStep.Name = "lblStep_" + key;
            if (String.IsNullOrEmpty(customName))
                lblStep.Text = key;
            else
                lblStep.Text = customName;
            lblStep.PaddingLeft = 0;
            // The first label added gets image index 1, the same index ChangeStep gives to the
            // current step.
            if (this.uiPnlItemSteps.Items.Count == 0)
                lblStep.ImageIndex = 1;
            this.uiPnlItemSteps.Items.Add(lblStep);
            RefreshSteps();
        }

        /// <summary>
        /// Looks the label up by the same "lblStep_" name AddStep built; an unknown key changes
        /// nothing but still refreshes.
        /// </summary>
        public void RemoveStep(string key)
        {
            if (this.uiPnlItemSteps.Items != null)
            {
                if (this.uiPnlItemSteps.Items.Contains("lblStep_" + key))
                    this.uiPnlItemSteps.Items.Remove("lblStep_" + key);
                RefreshSteps();
            }
        }

        /// <summary>
        /// Clears every step label, including ones added through AddStep.
        /// </summary>
        public void RemoveAllSteps()
        {
            if (this.uiPnlItemSteps.Items != null)
            {
                this.uiPnlItemSteps.Items.Clear();
                RefreshSteps();
            }
        }

        /// <summary>
        /// Gives image 1 to the label whose name matches the page key and image 0 to every other
        /// label; every item must be a LabelItem for the cast.
        /// </summary>
        private void ChangeStep(CtrlWizardPage oPage)
        {
            if (this.uiPnlItemSteps.Items != null)
            {
                for (int i = 0; i < this.uiPnlItemSteps.Items.Count; i++)
                {
                    DevComponents.DotNetBar.LabelItem lblStep = (DevComponents.DotNetBar.LabelItem)this.uiPnlItemSteps.Items[i];
                    // The match ignores case: a page key "Address" matches a label named
                    // "lblStep_address". Duplicate keys highlight every matching label.
                    if (string.Compare(lblStep.Name, "lblStep_" + oPage.Key, true) == 0)
                        lblStep.ImageIndex = 1;
                    else
                        lblStep.ImageIndex = 0;
                }
            }
        }

        /// <summary>
        /// Redraws the steps panel so added, removed or re-imaged labels show at once.
        /// </summary>
        private void RefreshSteps()
        {
            this.uiPnlItemSteps.Refresh();
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Disposes the designer container, which owns the step ImageList, then lets the base class
        /// release the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

    }


}
