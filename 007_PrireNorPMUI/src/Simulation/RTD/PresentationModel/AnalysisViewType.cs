/*
 * Lists the two RTD analysis view kinds, Numeric and Grapical.
 */
namespace PrireNor.PM.UI.Simulation.RTD.PresentationModel
{
    public enum AnalysisViewType
    {
        Numeric,
        Grapical
    }
}
