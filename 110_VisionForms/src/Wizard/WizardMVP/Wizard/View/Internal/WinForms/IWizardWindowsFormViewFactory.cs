/*
 * Declares a constructor-based assisted-injection factory that builds a WizardWindowsFormView from
 * a caller-supplied public presenter, with the attribute naming WizardWindowsFormView as the
 * default implementation.
 */
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;
using Vision.Forms.Wizard.WizardMVP.Wizard.Presenter;

namespace Vision.Forms.Wizard.WizardMVP.Wizard.View.Internal.WinForms
{
    [DefaultAssistedFactoryImplementation(typeof(WizardWindowsFormView))]
    internal interface IWizardWindowsFormViewFactory : IAssistedInjectionFactory
    {
        WizardWindowsFormView Create(IWizardPresenter publicPresenter);
    }
}
