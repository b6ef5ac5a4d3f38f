using PrireNor.Commons.MVP;
using Vision.Forms.Wizard.WizardMVP.Step.PresentationModel;
using Vision.Forms.Wizard.WizardMVP.Step.Presenter;

namespace Vision.Forms.Wizard.WizardMVP.Step.View
{
    /// <summary>
    /// View of one wizard step; the wizard docks it in its page area, so it is a UserControl.
    /// </summary>
    public interface IWizardStepView : IView<WizardStepPresentationModel, IWizardStepPresenter>
    {
        new IWizardStepPresenter Presenter { get; }
    }
}
