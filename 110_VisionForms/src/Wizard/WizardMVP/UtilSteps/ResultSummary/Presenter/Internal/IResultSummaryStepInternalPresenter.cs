using Vision.Forms.Wizard.WizardMVP.Step.Presenter;

namespace Vision.Forms.Wizard.WizardMVP.UtilSteps.ResultSummary.Presenter.Internal
{
    /// <summary>
    /// The summary step's presenter, which the wizard points at the public summary presenter before
    /// showing it.
    /// </summary>
    public interface IResultSummaryStepInternalPresenter : IWizardStepPresenter
    {
        IResultSummaryStepPresenter PublicPresenter { get; set; }
    }
}
