using Vision.Forms.Wizard.View;

namespace PrireNor.PM.UI.Controls.Collaboration.Wizards.ShareModelWizard
{
    /// <summary>
    /// Step adapter for the share user type pages from share model wizard
    /// </summary>
    public class ShareModelStepAdapter : CtrlWizardPageAdapter<ShareModelWizardModel, ShareModelWizardFacade>
    {
        #region Constructors
        /// <summary>
        /// This creates the page without passing a model or facade to the base adapter.
        /// </summary>
        public ShareModelStepAdapter()
            : base()
        {
        }

        /// <summary>
        /// The model and facade go to the base adapter unchanged; this class adds no state of its
        /// own.
        /// </summary>
        public ShareModelStepAdapter(ShareModelWizardModel model, ShareModelWizardFacade businessFacade)
            : base(model, businessFacade)
        {
        }

        #endregion
    }
}
