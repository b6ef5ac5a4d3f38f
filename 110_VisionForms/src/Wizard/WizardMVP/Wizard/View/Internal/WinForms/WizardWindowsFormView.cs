/*
 * Fixed-size dialog whose whole client area is one wizard control. The injected initializer wires
 * that control's dependencies to the caller's public presenter before the control is added to the
 * form, and WizardControl exposes the control as its internal view.
 */
using System.Drawing;
using System.Windows.Forms;
using Prirenor.Injection.Attributes;
using Vision.Forms.Wizard.WizardMVP.Wizard.Presenter;
using Vision.Util.String;

namespace Vision.Forms.Wizard.WizardMVP.Wizard.View.Internal.WinForms
{
    /// <summary>
    /// Dialog that hosts the wizard control; the initializer builds the control's presenter for the
    /// given public presenter.
    /// </summary>
    internal class WizardWindowsFormView : HelpForm
    {
        private readonly WizardControlInternalView _wizardControl;

        public WizardWindowsFormView([Assisted] IWizardPresenter publicPresenter, IWizardInternalViewInitializer viewInitializer)
        {
            _wizardControl = new WizardControlInternalView();
            _wizardControl.Dock = DockStyle.Fill;
            viewInitializer.InitializeDependencies(_wizardControl, publicPresenter);
            this.IsHelpIconVisible = false;
            this.ClientSize = new Size(692, 447);
            // A single fixed border with no minimize or maximize box keeps the dialog at the
            // client size set above.
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Controls.Add(_wizardControl);
        }

        public IWizardInternalView WizardControl
        {
            get { return _wizardControl; }
        }
    }
}
