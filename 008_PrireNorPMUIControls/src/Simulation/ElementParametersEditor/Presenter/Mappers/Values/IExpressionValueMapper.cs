/*
 * Converts expression values between the editor's ExpressionValue and the business ParameterValue,
 * one value per call in either direction.
 */
using System.Collections.Generic;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter.Mappers.Values
{
    /// <summary>
    /// Defines the expression values mapper
    /// </summary>
    internal interface  IExpressionValueMapper
    {
        ParameterValue GetModelValue(ExpressionValue viewValue); 
        /// <summary>
        /// Only this direction takes the resource definitions list; the model direction uses the
        /// view value alone.
        /// </summary>
        ExpressionValue GetViewValue(ParameterValue parameterValue,  List<ResourceDefinition> resourcesNames);
    }
}
