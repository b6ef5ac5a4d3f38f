/*
 * Wizard-wide public settings: a text, empty by default, and the DoAutomaticBack flag, true by
 * default.
 */
using PrireNor.Commons.MVP;

namespace Vision.Forms.Wizard.WizardMVP.Wizard.PresentationModel
{
	public class WizardPresentationModel : IPresentationModel
	{
		public string Text { get; set; }
		public bool DoAutomaticBack { get; set; }

		public WizardPresentationModel()
		{
			Text = string.Empty;
			DoAutomaticBack = true;
		}
	}
}
