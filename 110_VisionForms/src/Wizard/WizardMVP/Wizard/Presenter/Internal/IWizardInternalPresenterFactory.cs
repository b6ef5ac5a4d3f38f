using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;
using Vision.Forms.Wizard.WizardMVP.Step.View;
using Vision.Forms.Wizard.WizardMVP.Wizard.View.Internal;

namespace Vision.Forms.Wizard.WizardMVP.Wizard.Presenter.Internal
{
    /// <summary>
    /// Builds the wizard's internal presenter for a view, the public presenter and the summary view.
    /// </summary>
    [DefaultAssistedFactoryImplementation(typeof(WizardInternalPresenter))]
    internal interface IWizardInternalPresenterFactory : IAssistedInjectionFactory
    {
        IWizardInternalPresenter Create(IWizardInternalView view, IWizardPresenter publicPresenter, IWizardStepView defaultResultSummaryView);
    }
}
