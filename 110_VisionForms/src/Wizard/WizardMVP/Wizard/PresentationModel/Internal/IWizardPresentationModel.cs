using PrireNor.Commons.MVP;

namespace Vision.Forms.Wizard.WizardMVP.Wizard.PresentationModel.Internal
{
    /// <summary>
    /// Marker for the model the wizard's view is bound to.
    /// </summary>
    public interface IWizardPresentationModel : IPresentationModel
    {
    }
}
