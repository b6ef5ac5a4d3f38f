/*
 * Internal model for the result summary step. It builds on the base step model under the fixed key
 * "resultSummary". Display settings are taken from a public ResultSummaryPresentationModel when
 * one is assigned. The presenter assigns that public model on page load and on lazy creation.
 */
using System.Drawing;
using PrireNor.Commons.MVP;

namespace Vision.Forms.Wizard.WizardMVP.UtilSteps.ResultSummary.PresentationModel.Internal
{
	public class ResultSummaryInternalPresentationModel : 
		Step.PresentationModel.WizardStepPresentationModel, IResultSummaryPresentationModel
	{
		#region IResultPresentationModel Members
		ResultSummaryPresentationModel _presentationModel;

		public ResultSummaryPresentationModel PublicResultSummaryPresentationModel
		{
			get { return _presentationModel; }
			set
			{
				_presentationModel = value;
				// Assigning null only stores the null; the display values copied from an earlier
				// model stay as they were.
				if (value != null)
				{
					// Copies the title, the four panel and button flags and both images. The
					// message flags, the message texts and SummaryText are not copied here.
					this.StepTitle = value.Title;
					this.ShowSteps = value.ShowSteps;
					this.ShowLeftPanel = value.ShowLeftPanel;
					this.ShowButtons = value.ShowButtons;
					this.ShowPanelButtons = value.ShowPanelButtons;
                    this.BackgroundImage = value.BackgroundImage;
                    this.BackgroundImageWizard = value.BackgroundImageWizard;
					// A null Size in the public model keeps this model's current size instead of
					// clearing it.
					if (value.Size.HasValue)
					{
						this.Size = value.Size;
					}
				}
			}
		}
		#endregion

		public ResultSummaryInternalPresentationModel()
			: base("resultSummary")
		{
			// Sets the same values as the base constructor except for these. NameInListSteps
			// becomes "Summary". EnableNext and VisibleNext become false. SummaryText becomes an
			// empty string instead of null.
			this.NameInListSteps = "Summary";
			ExecuteSummary = false;
			EnableBack = true;
			EnableCancel = true;
			EnableSummary = true;
			EnableClose = true;
			EnableFinish = true;
			EnableNext = false;
			VisibleBack = true;
			VisibleNext = false;
			VisibleFinish = true;
			ShowSteps = true;
			ShowLeftPanel = true;
			ShowButtons = true;
			ShowPanelButtons = true;
			BackButtonText = null;
			CancelButtonText = null;
			CloseButtonText = null;
			FinishButtonText = null;
			NextButtonText = null;
			SummaryButtonText = null;

			SummaryText = string.Empty;
		}
	}
}
