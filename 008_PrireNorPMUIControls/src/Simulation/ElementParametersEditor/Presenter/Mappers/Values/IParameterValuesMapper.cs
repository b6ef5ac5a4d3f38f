/*
 * Turns each BPSim parameter group into editor list values, using that group's list definition and
 * a time unit. There is one method per group: time, control, cost, priority and resource.
 */
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter.Mappers.Values
{
    internal interface IParameterValuesMapper
    {
        /// <summary>
        /// Every method here shares this shape: business group, list definition and time unit in,
        /// ParameterListValues out.
        /// </summary>
        ParameterListValues GetTimeParametersValues(TimeParameters timeParameters, ParameterListDefinition parameterListDefinition, TimeUnit timeUnit);

        ParameterListValues GetControlParametersValues(ControlParameters controlParameters, ParameterListDefinition parameterListDefinition, TimeUnit timeUnit);
        ParameterListValues GetCostParametersValues(CostParameters costParameters, ParameterListDefinition parameterListDefinition, TimeUnit timeUnit);
        ParameterListValues GetPriorityParametersValues(PriorityParameters priorityParameters, ParameterListDefinition parameterListDefinition, TimeUnit timeUnit);
        /// <summary>
        /// The resource group also gets a time unit, like the other groups.
        /// </summary>
        ParameterListValues GetResourceParametersValues(ResourceParameters resourceParameters, ParameterListDefinition parameterListDefinition, TimeUnit timeUnit);
    }
}
