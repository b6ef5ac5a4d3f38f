namespace Vision.Forms.Wizard.WizardMVP.Step.Presenter
{
    /// <summary>
    /// What the wizard offers its steps: the steps around the current one and the wizard-level
    /// actions.
    /// </summary>
    public interface IWizardPresenterController
    {
        IWizardStepPresenter GetFirstStep();
        IWizardStepPresenter GetPreviousStep();
        IWizardStepPresenter GetNextStep();
        IWizardStepPresenter GetSummaryPresenter();

        WizardMVPResult OnFinish();
        void OnClose();
        void OnCancel();

        void DisposeSteps();
        void ClearHistory();
    }
}
