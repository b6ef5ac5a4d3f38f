/*
 * Two internal services for distributions: one supplies template texts, the other converts between
 * distribution parameters and the parameter value items the editor works with.
 */
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values;

namespace PrireNor.PM.UI.Controls.Simulation.CommonServices
{
    internal interface IDistributionsTemplateTextsService
    {
        DistributionTemplateTexts GetTemplateTexts();
    }

    /// <summary>
    /// Defines the distribution's parameter
    /// </summary>
    internal interface IDistributionsValueMapper
    {
        ParameterValueItem BuildDistributionParameterValueItem(DistributionParameter distributionParameter);
        /// <summary>
        /// This overload also takes a validFor string; the overload below builds the same result
        /// type without it.
        /// </summary>
        DistributionParameter GetDistributionParameterValue(string validFor, ParameterValueItem parameterValueItem);
        DistributionParameter GetDistributionParameterValue(ParameterValueItem parameterValueItem);
    }
}
