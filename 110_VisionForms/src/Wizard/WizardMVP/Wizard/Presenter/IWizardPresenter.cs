using System;
using Vision.Forms.Wizard.WizardMVP.Step.Presenter;
using Vision.Forms.Wizard.WizardMVP.UtilSteps.ResultSummary.Presenter;
using Vision.Forms.Wizard.WizardMVP.Wizard.PresentationModel;

namespace Vision.Forms.Wizard.WizardMVP.Wizard.Presenter
{
    /// <summary>
    /// What a wizard gives the framework: its own model, its first step and the presenter of its
    /// summary step.
    /// </summary>
    public interface IWizardPresenter : IDisposable
    {
        WizardPresentationModel GetWizardPresentationModel();
        IWizardStepPresenter GetWizardFirstStep();
        IResultSummaryStepPresenter GetResultSummaryPresenter();
    }
}
