using Vision.Forms.Wizard.View;

namespace Vision.Forms.Wizard.Controller
{
    /// <summary>
    /// Drives a HelpFormWizard: hands CtrlWizard the step views, validates moves and reacts to
    /// finish, cancel and close.
    /// </summary>
    public interface IWizardController
    {
        IWizardStepView CurrentStepView { get; set; }
        bool GoToFirst { get; set; }
        bool UseFinishViewer { get; }
        bool UseSummaryPage { get; }

        void Initialize(HelpFormWizard form);

        IWizardStepView GetFirstStepView();
        IWizardStepView GetPreviousStepView();
        IWizardStepView GetNextStepView();
        IWizardStepView GetSummaryView();

        bool ValidateNext(out string errorMsg);
        bool ValidateFinish(out string errorMsg);

        void StartFinishViewer();
        void OnFinish();
        void OnCancel();
        void OnClose();
        void DoFirst();

        void DisposeSteps();
        void ClearHistory();
    }
}
