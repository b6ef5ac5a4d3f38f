using PrireNor.Commons.MVP;
using Vision.Forms.Wizard.WizardMVP.Step.Presenter;
using Vision.Forms.Wizard.WizardMVP.Step.View;
using Vision.Forms.Wizard.WizardMVP.Wizard.PresentationModel.Internal;
using Vision.Forms.Wizard.WizardMVP.Wizard.View.Internal;

namespace Vision.Forms.Wizard.WizardMVP.Wizard.Presenter.Internal
{
    /// <summary>
    /// The wizard's own presenter as its view sees it: the navigation actions behind the buttons,
    /// the current step and the result.
    /// </summary>
    internal interface IWizardInternalPresenter :
        IPresenter<IWizardInternalView, IWizardPresentationModel, IWizardInternalPresenter>, IWizardPresenterController
    {
        WizardMVPResult WizardResult { get; }
        WizardInternalPresentationModel WizardPresentationModel { get; }
        IWizardStepView CurrentStepView { get; set; }
        bool GoToFirst { get; set; }

        void Load();
        void DoFirst();
        void DoBack();
        void DoNext();
        void DoFinish();
        void DoClose();
        void DoCancel();
        void DoSummary();
    }
}
