/*
 * Builds a blank ParameterValues for one parameter definition. It copies the internal name,
 * creates a single ParameterValueItem typed with the definition's default data type, and fills the
 * value part that matches that type with empty strings or empty resource fields. It then copies
 * each valid result type's Value into the result request list. The value part is chosen by
 * comparing the default data type string with ParameterValueType enum names.
 */
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter.Mappers.Values
{
    /// <summary>
    /// The class keeps no fields, so each call depends only on its argument, whatever lifetime
    /// scope the attribute gives it.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    internal class EmptyValuesGenerator : IEmptyValuesGenerator
    {
        #region IEmptyValuesGenerator Members

        /// <summary>
        /// parameterDefinition and its ValidResultTypes are dereferenced without checks, so a null
        /// for either throws.
        /// </summary>
        public ParameterValues GetEmptyParameterValues(ParameterDefinition parameterDefinition)
        {
            var lstParameters = new ParameterValues();

            lstParameters.ParameterInternalName = parameterDefinition.ParameterInternalName;

            var item = new ParameterValueItem();
            item.DataType = parameterDefinition.DefaultDataType;

            item.Value = new ParamValue();            

            // String equality here is ordinal and case-sensitive, so "float" matches no branch. A
            // type that matches no branch leaves Value with no simple, expression or distribution
            // part set.
            if (parameterDefinition.DefaultDataType == ParameterValueType.Element.ToString() ||
                parameterDefinition.DefaultDataType == ParameterValueType.Float.ToString() ||
                parameterDefinition.DefaultDataType == ParameterValueType.Integer.ToString() || 
                parameterDefinition.DefaultDataType == ParameterValueType.String.ToString() ||
                parameterDefinition.DefaultDataType == ParameterValueType.Text.ToString())
            {
                item.Value.SimpleValue = string.Empty;
            }
            else if (parameterDefinition.DefaultDataType == ParameterValueType.Function.ToString())
            {
                //FunctionValue
                item.Value.ExpressionValue = new ExpressionValue();
                // A function value starts as a getResource call with an empty multiple-resource
                // list and a single resource whose BpmnId is empty and whose quantity is 0.
                item.Value.ExpressionValue.FunctionName = "getResource";
                item.Value.ExpressionValue.MultipleResources = new System.Collections.Generic.List<ResourceValue>();
                item.Value.ExpressionValue.SingleResource = new ResourceValue() { BpmnId = string.Empty, Quantity = 0 };
            }
            else if (parameterDefinition.DefaultDataType == ParameterValueType.ConstantDistribution.ToString() ||
                parameterDefinition.DefaultDataType == ParameterValueType.ExponentialDistribution.ToString())
            {
                // The number of empty slots follows the distribution's parameter count: one here,
                // two for beta through Weibull, three for triangular and four for user.
                item.Value.DistributionValue = new DistributionValue();
                item.Value.DistributionValue.Value1 = string.Empty;
            }
            else if (parameterDefinition.DefaultDataType == ParameterValueType.BetaDistribution.ToString() || 
                parameterDefinition.DefaultDataType == ParameterValueType.ErlangDistribution.ToString() ||
                parameterDefinition.DefaultDataType == ParameterValueType.GammaDistribution.ToString() ||
                parameterDefinition.DefaultDataType == ParameterValueType.NormalDistribution.ToString() ||
                parameterDefinition.DefaultDataType == ParameterValueType.PoissonDistribution.ToString() ||
                parameterDefinition.DefaultDataType == ParameterValueType.UniformDistribution.ToString() ||
                parameterDefinition.DefaultDataType == ParameterValueType.WeibullDistribution.ToString())
            {
                item.Value.DistributionValue = new DistributionValue();
                item.Value.DistributionValue.Value1 = string.Empty;
                item.Value.DistributionValue.Value2 = string.Empty;
            }
            else if (parameterDefinition.DefaultDataType == ParameterValueType.TriangularDistribution.ToString())
            {
                item.Value.DistributionValue = new DistributionValue();
                item.Value.DistributionValue.Value1 = string.Empty;
                item.Value.DistributionValue.Value2 = string.Empty;
                item.Value.DistributionValue.Value3 = string.Empty;
            }
            else if (parameterDefinition.DefaultDataType == ParameterValueType.UserDistribution.ToString())
            {
                item.Value.DistributionValue = new DistributionValue();
                item.Value.DistributionValue.Value1 = string.Empty;
                item.Value.DistributionValue.Value2 = string.Empty;
                item.Value.DistributionValue.Value3 = string.Empty;
                item.Value.DistributionValue.Value4 = string.Empty;
            }

            lstParameters.Item = item;
                        
            // The list is always created, so a definition with no valid result types yields an
            // empty list rather than null.
            lstParameters.ResultRequest = new System.Collections.Generic.List<string>();
            
            // Values are appended in enumeration order, and duplicates are kept.
            foreach (var validResult in parameterDefinition.ValidResultTypes)
            {
                lstParameters.ResultRequest.Add(validResult.Value);
            }

            return lstParameters;
        }

        #endregion

    }
}
