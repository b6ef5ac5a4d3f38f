/*
 * Produces an empty ParameterValues shaped by one parameter definition.
 */
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter.Mappers.Values
{
    internal interface IEmptyValuesGenerator
    {
        ParameterValues GetEmptyParameterValues(ParameterDefinition parameterDefinition);
    }
}
