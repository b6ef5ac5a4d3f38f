/*
 * Result of a wizard run: the WizardResult value together with an optional result object, which is
 * null unless set.
 */
namespace Vision.Forms.Wizard.WizardMVP
{
	public class WizardMVPResult
	{
		public WizardResult WizardResult { get; set; }
		public object ResultObject { get; set; }
	}
}
