using Vision.Forms.Wizard.WizardMVP.Step.Presenter;
using Vision.Forms.Wizard.WizardMVP.UtilSteps.ResultSummary.PresentationModel;

namespace Vision.Forms.Wizard.WizardMVP.UtilSteps.ResultSummary.Presenter
{
    /// <summary>
    /// What a wizard gives its summary step: the summary model and the reactions to the wizard's
    /// events. The summary step disposes it, so implementations are IDisposable too.
    /// </summary>
    public interface IResultSummaryStepPresenter
    {
        ResultSummaryPresentationModel ResultSummaryStepPresentationModel { get; }

        IWizardStepPresenter GetPreviousStep();
        void InitializeView();
        void OnLoadPage();
        void OnCancel();
        WizardMVPResult OnFinish();
        void OnClose();
    }
}
