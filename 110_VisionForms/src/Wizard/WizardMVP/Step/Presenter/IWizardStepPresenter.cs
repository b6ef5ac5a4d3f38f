using PrireNor.Commons.MVP;
using Vision.Forms.Wizard.WizardMVP.Step.PresentationModel;
using Vision.Forms.Wizard.WizardMVP.Step.View;

namespace Vision.Forms.Wizard.WizardMVP.Step.Presenter
{
    /// <summary>
    /// Presenter of one wizard step: names the steps around it, validates moves and reacts to the
    /// wizard's events. Its StepPresentationModel decides the buttons and texts the wizard shows.
    /// </summary>
    public interface IWizardStepPresenter : IPresenter<IWizardStepView, WizardStepPresentationModel, IWizardStepPresenter>
    {
        IWizardStepView View { get; set; }
        WizardStepPresentationModel StepPresentationModel { get; set; }
        IWizardPresenterController WizardController { get; set; }

        /// <summary>
        /// Null when this is the last step.
        /// </summary>
        IWizardStepPresenter GetNextStep();
        IWizardStepPresenter GetPreviousStep();

        void OnLoadPage();
        void OnCancel();
        WizardMVPResult OnFinish();
        void OnClose();
        void OnSummary();

        void SetResponseToModel();
        bool ValidateNext(out string reason);
        bool ValidateFinish(out string reason);
    }
}
