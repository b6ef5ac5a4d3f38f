using Vision.Forms.Wizard.View;

namespace Vision.Forms.Wizard.Controller
{
    /// <summary>
    /// Controller of a complex step; the wizard hands it its view each time the step is shown.
    /// </summary>
    public interface IWizardStepController
    {
        IWizardStepViewComplex ViewInternal { get; set; }
    }
}
