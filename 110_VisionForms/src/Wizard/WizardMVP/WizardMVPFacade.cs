/*
 * Entry point that runs a wizard as a modal dialog. The factory builds the Windows Forms view
 * around the given public wizard presenter, and the view is shown over the parent form. The form
 * is disposed in a finally block even if showing it throws. The wizard result is then read from
 * the form's wizard control.
 */
using System.Windows.Forms;
using PrireNor.Commons.DependencyInjection.DependencyInjector;
using PrireNor.Commons.DependencyInjection.Modules;
using Vision.Forms.Wizard.WizardMVP.Wizard.Presenter;
using Vision.Forms.Wizard.WizardMVP.Wizard.View.Internal.WinForms;

namespace Vision.Forms.Wizard.WizardMVP
{
	public class WizardMVPFacade
	{
		IWizardWindowsFormViewFactory _factory;

		internal WizardMVPFacade(IWizardWindowsFormViewFactory wizardFactory)
		{
			_factory = wizardFactory;
		}

		public WizardMVPResult RunWizard(Form parentForm, IWizardPresenter publicWizardPresenter)
		{
			WizardWindowsFormView form = null;
			try
			{
				form = _factory.Create(publicWizardPresenter);
				form.ShowDialogInParentThread(parentForm);
			}
			finally
			{
				if (form != null) form.Dispose();
			}

			// Reached only when Create and the dialog did not throw, so form is not null here.
			return form.WizardControl.WizardResult;
		}
	}    
}
