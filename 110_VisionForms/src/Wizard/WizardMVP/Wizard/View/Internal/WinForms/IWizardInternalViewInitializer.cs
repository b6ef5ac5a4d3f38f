/*
 * Declares a method-based assisted initializer that hands an already created IWizardInternalView
 * its public presenter; the attribute names WizardControlInternalView as the default
 * implementation for IWizardInternalView.
 */
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByMethod;
using Prirenor.Injection.Attributes;
using Vision.Forms.Wizard.WizardMVP.Wizard.Presenter;

namespace Vision.Forms.Wizard.WizardMVP.Wizard.View.Internal.WinForms
{
    [DefaultAssistedInitializerImplementation(typeof(IWizardInternalView), typeof(WizardControlInternalView))]
    internal interface IWizardInternalViewInitializer : IAssistedInjectionInitializer
    {
        void InitializeDependencies(IWizardInternalView objectToInitialize, IWizardPresenter publicPresenter);
    }
}
