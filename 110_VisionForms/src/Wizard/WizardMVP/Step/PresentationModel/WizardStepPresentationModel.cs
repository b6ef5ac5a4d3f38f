/*
 * Display state for one wizard step: which panels and buttons are shown or enabled, the button
 * captions, the messages, the images and the size, plus the object the step hands back as its
 * result. The constructor takes the key that identifies the step and resets every other member to
 * a fixed default. Derived step models such as the result summary model start from these defaults
 * and then change the few values they need. Presenters expose the model through their
 * StepPresentationModel property.
 */
using System.Drawing;
using PrireNor.Commons.MVP;

namespace Vision.Forms.Wizard.WizardMVP.Step.PresentationModel
{
	public class WizardStepPresentationModel : IPresentationModel
	{
		#region Public members (properties and methods)
		public bool ShowPanelButtons { get; set; }
		public bool ShowLeftPanel { get; set; }
		public bool ShowSteps { get; set; }
		public bool ShowButtons { get; set; }
		public bool ShowFinalMessage { get; set; }
		public bool ShowCloseMessage { get; set; }
		public bool ShowCancelMessage { get; set; }
		public bool EnableBack { get; set; }
		public bool EnableCancel { get; set; }
		public bool EnableClose { get; set; }
		public bool EnableSummary { get; set; }
		public bool EnableFinish { get; set; }
		public bool EnableNext { get; set; }
		public bool VisibleBack { get; set; }
		public bool VisibleNext { get; set; }
		public bool VisibleFinish { get; set; }
		public bool ExecuteSummary { get; set; }
		public string SummaryText { get; set; }
		public string FinalMessage { get; set; }
		public string CloseMessage { get; set; }
		public string CancelMessage { get; set; }
		public string BackButtonText { get; set; }
		public string CancelButtonText { get; set; }
		public string CloseButtonText { get; set; }
		public string FinishButtonText { get; set; }
		public string NextButtonText { get; set; }
		public string SummaryButtonText { get; set; }
		public string StepTitle { get; set; }
        /// <summary>
        /// Set only from the constructor argument here; the wizard uses it to find steps by key.
        /// </summary>
        public string Key { get; set; }
        public string NameInListSteps { get; set; }
		/// <summary>
		/// Nullable so that "no size given" stays distinct from any real size; the constructor
		/// starts it at null.
		/// </summary>
		public Size? Size { get; set; }
        public Image BackgroundImage { get; set; }
        public Image BackgroundImageWizard { get; set; }
        

        #region WizardResult set page object
        /// <summary>
        /// Left null by the constructor; a step stores here whatever object it wants to return as
        /// its result.
        /// </summary>
        public object WizardResultObject { get; set; }
        #endregion   WizardResult set page object

        #endregion

        /// <summary>
        /// Constructor sets the key of this presentation model and initializes all other
        /// to default values.
        /// </summary>
        /// <param name="key">Key of the presentation model, it is used by the wizard when searching for steps.</param>
        public WizardStepPresentationModel(string key)
        {
            this.Key = key;
            // SummaryText starts null, while StepTitle and NameInListSteps start as empty strings.
            this.SummaryText = null;
            this.StepTitle = string.Empty;
            this.NameInListSteps = string.Empty;
            ExecuteSummary = false;
            // Every Enable, Visible and Show panel or button flag starts true, so a step shows and
            // enables everything unless it turns something off.
            EnableBack = true;
            EnableCancel = true;
			EnableSummary = true;
            EnableClose  = true;
            EnableFinish = true;
            EnableNext   = true;
            VisibleBack  = true;
            VisibleNext  = true;
            VisibleFinish = true;
			ShowSteps = true;
			ShowLeftPanel = true;
			ShowButtons = true;
			ShowPanelButtons = true;
			// All six button captions start null.
			BackButtonText = null;
			CancelButtonText = null;
			CloseButtonText = null;
			FinishButtonText = null;
			NextButtonText = null;
			SummaryButtonText = null;
			// The three message flags start false and their texts start null, so no message is
			// shown by default.
			ShowFinalMessage = false;
			ShowCloseMessage = false;
			ShowCancelMessage = false;
			FinalMessage = null;
			CloseMessage = null;
			CancelMessage = null;
            BackgroundImage = null;
            BackgroundImageWizard = null;
			Size = null;
            WizardResultObject = null;
        }
    }
}
