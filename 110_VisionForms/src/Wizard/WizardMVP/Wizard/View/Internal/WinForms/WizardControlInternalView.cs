/*
 * Hosts a WinForms wizard: a step list on the left, the current step's control in the centre, and
 * Back/Next/Finish/Cancel/Close/Summary buttons below, with every button click forwarded to an
 * internal presenter. The presenter must be created first, through InitializeDependencies or
 * Initialize, because Load, the click handlers and RefreshView all read it. On Load the presenter
 * loads, the view hooks the parent form's Closing event and the presenter runs DoFirst. From then
 * on the presenter drives the view: it swaps step controls in and out of the page panel, adds or
 * removes step labels, and calls RefreshView to copy the current step's presentation model onto
 * titles, buttons, panels, images and the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PrireNor.Commons.DependencyInjection.DependencyInjector;
using Prirenor.Injection.Attributes;
using PrireNor.Commons.MVP;
using Infragistics.Win.UltraWinEditors;
using Vision.Forms.Controls;
using Vision.Forms.Wizard.WizardMVP.Step.View;
using Vision.Forms.Wizard.WizardMVP.UtilSteps.ResultSummary.View.Internal.WinForms;
using Vision.Forms.Wizard.WizardMVP.Wizard.Presenter;
using Vision.Forms.Wizard.WizardMVP.Wizard.Presenter.Internal;
using Vision.Forms.Wizard.WizardMVP.Wizard.PresentationModel.Internal;

namespace Vision.Forms.Wizard.WizardMVP.Wizard.View.Internal.WinForms
{
    [ToolboxItem(true)]
    internal partial class WizardControlInternalView : UserControl, IWizardInternalView
    {
        #region Fields
        /// <summary>
        /// Holds the presenter that every handler and view method reads; it stays null until
        /// InitializeDependencies or Initialize runs.
        /// </summary>
        private IWizardInternalPresenter _presenter;
        /// <summary>
        /// The summary step view handed to the presenter factory alongside this view.
        /// </summary>
        private IWizardStepView _resultSummaryStepView;
        #endregion Fields

        #region Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public WizardMVPResult WizardResult
        {
            // Reads straight through the presenter, so it needs the presenter to exist first.
            get { return _presenter.WizardResult; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size ContainerSize
        {
            get
            {
                // Reads and writes the size of the hosting form, not of this control.
                return FindForm().Size;
            }
            set
            {
                FindForm().Size = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public bool EnableClose
        {
            get
            {
                // True only when the close panel and button are visible and the button is enabled.
                return uiPnlClose.Visible && uiPnlClose.Visible && uiBtnClose.Visible && uiBtnClose.Enabled;
            }
            set
            {
                // One value sets panel visibility, button visibility and button enabled state
                // together.
                uiPnlClose.Visible = uiPnlClose.Visible = uiBtnClose.Visible = uiBtnClose.Enabled = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public bool EnableSummary
        {
            get
            {
                return uiPnlSummary.Visible && uiBtnSummary.Visible && uiBtnSummary.Enabled;
            }
            set
            {
                uiPnlSummary.Visible = uiBtnSummary.Visible = uiBtnSummary.Enabled = value;
            }
        }

        /// <summary>
        /// Returns false, so the guards in the constructor and Load never return early.
        /// </summary>
        private bool DesignMode_Internal
        {
            get { return false; }
        }

        #endregion Properties

        #region Events

        /// <summary>
        /// Raised only through OnPageChangedInternal.
        /// </summary>
        internal event EventHandler<PageChangeEventArgs> PageChangedInternal;

        #endregion Events

        #region Constructors

        internal WizardControlInternalView()
        {
            InitializeComponent();

            if (DesignMode_Internal)
                return;

            // Removes the designer's placeholder step labels so that only steps added through
            // AddStep appear; AddStep then treats the first label added to the empty list as the
            // active one.
            uiPnlItemSteps.Items.Clear();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Creates the summary view before the presenter because the factory takes it as an
        /// argument, then asks the presenter to initialize the view only after the presenter is
        /// stored in the field.
        /// </summary>
        [DependencyInjectionMethodAssisted]
        internal void InitializeDependencies(
            [Assisted]IWizardPresenter publicPresenter,
            IWizardInternalPresenterFactory wizardFactory)
        {
            //the summary View
            _resultSummaryStepView = new ResultSummaryStepView();

            //Create the presenter using the factory
            this._presenter = wizardFactory.Create(this, publicPresenter, _resultSummaryStepView);

            this._presenter.InitializeView();

            //Prevents flickering and corrects the transparent background
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
        }



        #region Internal Controls Methods

        /// <summary>
        /// Runs when the control loads and expects the presenter to be set already; it loads
        /// presenter state, attaches the closing guard to the hosting form if there is one, and
        /// starts the first step outside design mode.
        /// </summary>
        private void CtrlWizard_Load(object sender, EventArgs e)
        {
            if (DesignMode_Internal)
                return;

            //Load method state
            _presenter.Load();

            //Remove thread errors
            CheckForIllegalCrossThreadCalls = false;

            var parent = FindForm();
            if (parent != null)
            {
                parent.Closing += ParentForm_Closing;
            }

            //Action on activate step
            if (!DesignMode)
                _presenter.DoFirst();
        }

        /// <summary>
        /// Decides whether a close of the hosting form goes ahead: when the current step disables
        /// cancel, every such close is blocked; otherwise it asks the step's cancel message only
        /// when ShowCancelMessage is set, and keeps the form open on No.
        /// </summary>
        private void ParentForm_Closing(object sender, CancelEventArgs e)
        {
            if (!_presenter.WizardPresentationModel.PublicWizardStepPresentationModel.EnableCancel)
            {
                e.Cancel = true;
            }
            else
            {
                if (_presenter.WizardPresentationModel.PublicWizardStepPresentationModel.ShowCancelMessage)
                {
                    DialogResult dr = MessageBoxVision.Show(this,
                                _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.CancelMessage,
                                "Cancel",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question);

                    if (dr == DialogResult.No)
                        e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Each button handler only forwards the click to the matching presenter action, which then
        /// updates the view.
        /// </summary>
        internal void BtnBack_Click(object sender, EventArgs e)
        {
            _presenter.DoBack();
        }

        internal void BtnNext_Click(object sender, EventArgs e)
        {
            _presenter.DoNext();
        }

        internal void BtnFinish_Click(object sender, EventArgs e)
        {
            _presenter.DoFinish();
        }

        public void BtnCancel_Click(object sender, EventArgs e)
        {
            _presenter.DoCancel();
        }

        internal void BtnClose_Click(object sender, EventArgs e)
        {
            _presenter.DoClose();
        }

        internal void BtnSummary_Click(object sender, EventArgs e)
        {
            _presenter.DoSummary();
        }

       
        #endregion
        #region IWizardInternalView Members

        /// <summary>
        /// Hides the page panel before detaching the step; the step view must be a UserControl or
        /// the cast throws.
        /// </summary>
        public void RemoveStepFromContainer(IWizardStepView step)
        {
            pnlPageContents.Visible = false;
            pnlPageContents.Controls.Remove((UserControl)step);
        }

        /// <summary>
        /// Docks the step to fill the page panel, then shows the panel that RemoveStepFromContainer
        /// hid.
        /// </summary>
        public void AddStepFromContainer(IWizardStepView step)
        {
            var userControl = (UserControl)(object)step;
            userControl.Dock = DockStyle.Fill;
            pnlPageContents.Controls.Add(userControl);
            pnlPageContents.Visible = true;
        }

        /// <summary>
        /// Marks the step label that matches the presenter's current step key with image 1 and
        /// every other label with image 0; the match ignores case, so key "Address" selects the
        /// label "lblStep_address".
        /// </summary>
        public void ChangeStep(IWizardStepView wizardStepView)
        {
            if (uiPnlItemSteps.Items == null)
                return;

            // The loop casts each item to LabelItem; AddStep only ever adds LabelItems.
            foreach (DevComponents.DotNetBar.LabelItem item in uiPnlItemSteps.Items)
            {
                if (string.Compare(item.Name, "lblStep_" + _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.Key, true) == 0)
                {
                    item.ImageIndex = 1;
                }
                else
                {
                    item.ImageIndex = 0;
                }
            }
        }

        /// <summary>
        /// Adds a step label named "lblStep_" plus the key so that ChangeStep and RemoveStep can
        /// find it again, and shows customName, or the key when customName is null or empty.
        /// </summary>
        public void AddStep(string key, string customName)
        {
            var tmpLabel = new DevComponents.DotNetBar.LabelItem
                               {
                                   BackColor = Color.Transparent,
                                   BorderSide = DevComponents.DotNetBar.eBorderSide.None,
                                   BorderType = DevComponents.DotNetBar.eBorderType.None,
                                   ImageIndex = 0,
                                   Name = "lblStep_" + key
                               };

            if (string.IsNullOrEmpty(customName))
                tmpLabel.Text = key;
            else
                tmpLabel.Text = customName;  

            tmpLabel.PaddingLeft = 0;

            // Only the first label gets the active image: adding "A" and then "B" leaves A at
            // index 1 and B at index 0.
            if (uiPnlItemSteps.Items.Count == 0)
                tmpLabel.ImageIndex = 1;

            uiPnlItemSteps.Items.Add(tmpLabel);
        }

        /// <summary>
        /// Looks the label up by the same "lblStep_" plus key name that AddStep gave it; an unknown
        /// key changes nothing.
        /// </summary>
        public void RemoveStep(string key)
        {
            if (uiPnlItemSteps.Items != null
                && uiPnlItemSteps.Items.Contains("lblStep_" + key))
            {
                uiPnlItemSteps.Items.Remove("lblStep_" + key);
            }
        }

        public void RemoveAllSteps()
        {
            if (uiPnlItemSteps.Items != null)
            {
                uiPnlItemSteps.Items.Clear();
            }
        }

        /// <summary>
        /// Does nothing when nothing has subscribed to PageChangedInternal.
        /// </summary>
        public void OnPageChangedInternal(PageChangeEventArgs e)
        {
            if (PageChangedInternal != null)
            {
                PageChangedInternal(this, e);
            }
        }

        public void CloseByParent()
        {
            _presenter.DoClose();
        }

        /// <summary>
        /// Detaches the closing guard first so this close is neither blocked nor prompted, closes
        /// the form with DialogResult OK, and then records Close as the wizard result.
        /// </summary>
        public void Close()
        {
            var parent = FindForm();
            if (parent != null)
            {
                parent.Closing -= ParentForm_Closing;
                parent.DialogResult = DialogResult.OK;
                parent.Close();
            }
            _presenter.WizardResult.WizardResult = WizardMVP.WizardResult.Close;
        }

        #endregion IWizardInternalView Members

        #region IView Members

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IPresentationModel PresentationModel
        {
            get { return _presenter.WizardPresentationModel; }
            set { }
        }


        /// <summary>
        /// Copies the current step's presentation model onto the UI; text and image values that are
        /// null leave the current value in place.
        /// </summary>
        public void RefreshView()
        {
            uiLblTitle.Text = _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.StepTitle ?? uiLblTitle.Text;
            uiBtnBack.Text = _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.BackButtonText ?? uiBtnBack.Text;
            uiBtnCancel.Text = _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.CancelButtonText ?? uiBtnCancel.Text;
            uiBtnClose.Text = _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.CloseButtonText ?? uiBtnClose.Text;
            uiBtnFinish.Text = _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.FinishButtonText ?? uiBtnFinish.Text;
            uiBtnNext.Text = _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.NextButtonText ?? uiBtnNext.Text;
            uiBtnSummary.Text = _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.SummaryButtonText ?? uiBtnSummary.Text;

            // Enabled follows EnableBack, but the Visible set here is overwritten later by
            // VisibleBack: with EnableBack true and VisibleBack false the button ends up enabled
            // yet hidden. Next and Finish follow the same pattern.
            uiBtnBack.Enabled = _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.EnableBack;
            if (_presenter.WizardPresentationModel.PublicWizardStepPresentationModel.EnableBack)
            {
                uiBtnBack.Visible = true;
            }

            uiPnlCancel.Visible = uiBtnCancel.Visible = uiBtnCancel.Enabled = _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.EnableCancel;
            uiBtnFinish.Enabled = _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.EnableFinish;
            if (_presenter.WizardPresentationModel.PublicWizardStepPresentationModel.EnableFinish)
            {
                uiBtnFinish.Visible = true;

            }
            uiPnlClose.Visible = uiPnlClose.Visible = uiBtnClose.Visible = uiBtnClose.Enabled = _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.EnableClose;
            uiPnlSummary.Visible = uiBtnSummary.Visible = uiBtnSummary.Enabled = _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.EnableSummary;
            uiBtnNext.Enabled = _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.EnableNext;
            if (_presenter.WizardPresentationModel.PublicWizardStepPresentationModel.EnableNext)
            {
                uiBtnNext.Visible = true;
            }
            // These visibility flags run after the enable blocks, so they decide the final
            // visibility of the Back, Next and Finish panels and buttons.
            uiPnlBack.Visible = uiBtnBack.Visible = _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.VisibleBack;
            uiPnlNext.Visible = uiBtnNext.Visible = _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.VisibleNext;
            uiPnlFinish.Visible = uiBtnFinish.Visible = _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.VisibleFinish;
            uiPnlItemSteps.Visible = _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.ShowSteps;
            uiPnlLeft.Visible = _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.ShowLeftPanel;
            uiPnlButtonsInternal.Visible = _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.ShowButtons;
            uiPnlButtons.Visible = _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.ShowPanelButtons;

            BackgroundImage = _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.BackgroundImage ?? BackgroundImage;
            uiBackgroundImage.Image = _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.BackgroundImageWizard ?? uiBackgroundImage.Image;

            // A step without a size keeps the form's current size.
            FindForm().Size = _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.Size.HasValue
                          ? _presenter.WizardPresentationModel.PublicWizardStepPresentationModel.Size.Value
                          : FindForm().Size;
            
			// The form caption comes from the wizard-wide model, not from the step model.
			FindForm().Text = _presenter.WizardPresentationModel.PublicWizardPresentationModel.Text;
            uiPnlItemSteps.Refresh();
        }

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IPresenter Presenter
        {
            get { return _presenter; }
        }
        #endregion

        #region IWizardInternalView Members


        public void OnBack()
        {

        }

        /// <summary>
        /// Like Close, it detaches the closing guard before closing, but sets DialogResult Cancel
        /// and leaves the wizard result unchanged.
        /// </summary>
        public void CloseByCancel()
        {
            var parent = FindForm();
            if (parent != null)
            {
                parent.Closing -= ParentForm_Closing;
                parent.DialogResult = DialogResult.Cancel;
                parent.Close();
            }
        }



        public void ShowMessageBox(string text, string caption)
        {
            MessageBoxVision.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Returns true only when the user answers Yes.
        /// </summary>
        public bool ShowMessageBoxQuestion(string text, string caption)
        {
            DialogResult dr = MessageBoxVision.Show(this,
                                  text,
                                  caption,
                                  MessageBoxButtons.YesNo,
                                  MessageBoxIcon.Question);

            if (dr == DialogResult.Yes)
                return true;

            return false;
        }
        #endregion

        #region IView Members


        /// <summary>
        /// Builds the internal presenter directly rather than through the factory and, unlike
        /// InitializeDependencies, neither calls InitializeView nor changes the control styles.
        /// </summary>
        public void Initialize(IWizardPresenter publicPresenter)
        {
            //Create the internal Presenter with the public Presenter and the View
            _presenter = new WizardInternalPresenter(this, publicPresenter, new ResultSummaryStepView());
        }

         #endregion
        #endregion Methods
    }
}
