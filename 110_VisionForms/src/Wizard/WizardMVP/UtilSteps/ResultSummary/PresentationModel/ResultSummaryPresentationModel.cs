/*
 * Public settings for the wizard's result summary step: the summary text, the title, the optional
 * final, close and cancel messages, the panel and button flags, the images and an optional size.
 * Defaults give the title "Wizard Summary", empty messages that are not shown, and all panels and
 * buttons shown. The internal summary model copies part of these values when this model is
 * assigned to it.
 */
using System.Drawing;
using PrireNor.Commons.MVP;

namespace Vision.Forms.Wizard.WizardMVP.UtilSteps.ResultSummary.PresentationModel
{
	public class ResultSummaryPresentationModel : IPresentationModel
	{
		public string SummaryText { get; set; }
		public string Title { get; set; }
		public bool ShowFinalMessage { get; set; }
		public bool ShowCloseMessage { get; set; }
		public bool ShowCancelMessage { get; set; }
		public string FinalMessage { get; set; }
		public string CloseMessage { get; set; }
		public string CancelMessage { get; set; }
		public bool ShowSteps { get; set; }
		public bool ShowLeftPanel { get; set; }
		public bool ShowButtons { get; set; }
		public bool ShowPanelButtons { get; set; }
		/// <summary>
		/// Left null by default; the internal model then keeps its own size, because it copies this
		/// only when it has a value.
		/// </summary>
		public Size? Size { get; set; }
        public Image BackgroundImage { get; set; }
        public Image BackgroundImageWizard { get; set; }

		public ResultSummaryPresentationModel()
		{
			SummaryText = string.Empty;
			Title = "Wizard Summary";
			FinalMessage = string.Empty;
			CloseMessage = string.Empty;
			CancelMessage = string.Empty;
			ShowFinalMessage = false;
			ShowCloseMessage = false;
			ShowCancelMessage = false;
			ShowSteps = true;
			ShowLeftPanel = true;
			ShowButtons = true;
			ShowPanelButtons = true;
            BackgroundImage = null;
            BackgroundImageWizard = null;
			Size = null;
		}
	}
}
