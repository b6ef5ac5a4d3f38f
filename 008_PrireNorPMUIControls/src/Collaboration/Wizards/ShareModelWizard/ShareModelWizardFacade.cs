using Vision.Forms.Wizard;

namespace PrireNor.PM.UI.Controls.Collaboration.Wizards.ShareModelWizard
{
    /// <summary>
    /// Business Facade for the instantiate wizard
    /// </summary>
    public class ShareModelWizardFacade : IBusinessFacade
    {
    }
}
