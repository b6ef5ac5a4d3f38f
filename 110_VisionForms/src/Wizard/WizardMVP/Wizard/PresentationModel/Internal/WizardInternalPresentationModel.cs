/*
 * Internal wizard model that holds the public step presentation model and the public wizard
 * presentation model side by side. Both start null and are assigned from outside.
 */
using PrireNor.Commons.MVP;
using Vision.Forms.Wizard.WizardMVP.Wizard.PresentationModel;
using Vision.Forms.Wizard.WizardMVP.Step.PresentationModel;
namespace Vision.Forms.Wizard.WizardMVP.Wizard.PresentationModel.Internal
{
    internal class WizardInternalPresentationModel : IWizardPresentationModel
    {
        public WizardStepPresentationModel PublicWizardStepPresentationModel { get; set; }
        public WizardPresentationModel PublicWizardPresentationModel { get; set; }

        public WizardInternalPresentationModel()
        {
            PublicWizardStepPresentationModel = null;
            PublicWizardPresentationModel = null;
        }
    }
}
