using PrireNor.Commons.MVP;

namespace Vision.Forms.Wizard.WizardMVP.UtilSteps.ResultSummary.PresentationModel
{
    /// <summary>
    /// Marker for the model of the summary step.
    /// </summary>
    public interface IResultSummaryPresentationModel : IPresentationModel
    {
    }
}
