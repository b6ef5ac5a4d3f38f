/*
 * Turns simulation parameter groups (time, control, cost, priority, resource) into the editor's
 * presentation values, one ParameterValues per ParameterDefinition in the supplied list. Each
 * public Get*ParametersValues method parses the definition's internal name into
 * ElementParameterDefinitionType, picks the matching property of its group and hands it to
 * GetParameterValue. GetParameterValue either asks the empty-values generator for a blank entry or
 * converts the first value item through GetItemValueByDataType, which turns each typed value or
 * distribution into strings. Along the way the definition's DisplayName is overwritten from the
 * time-unit service, so the definitions passed in are changed as a side effect.
 */
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;
using PrireNor.PM.BusinessEntities.BPMN20.Attributes;
using PrireNor.Commons.DependencyInjection;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using System.Collections.Generic;
using System.Linq;
using PrireNor.PM.UI.Controls.Simulation.CommonServices;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values;
using ControlParameters = Prirenor.PM.BusinessEntities.Simulation.BPSim.ControlParameters;
using CostParameters = Prirenor.PM.BusinessEntities.Simulation.BPSim.CostParameters;
using PriorityParameters = Prirenor.PM.BusinessEntities.Simulation.BPSim.PriorityParameters;
using ResourceParameters = Prirenor.PM.BusinessEntities.Simulation.BPSim.ResourceParameters;
using TimeParameters = Prirenor.PM.BusinessEntities.Simulation.BPSim.TimeParameters;
using TimeUnit = Prirenor.PM.BusinessEntities.Simulation.BPSim.TimeUnit;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter.Mappers.Values
{
    /// <summary>
    /// Marked with a singleton lifetime scope, so one instance is shared; it holds only its three
    /// injected dependency wrappers and keeps no per-call state in fields.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ParameterValuesMapper : IParameterValuesMapper
    {
        /// <summary>
        /// Supplies blank ParameterValues for a definition whose parameter is absent; read only in
        /// GetParameterValue.
        /// </summary>
        private readonly LazyObject<IEmptyValuesGenerator> _emptyValuesGenerator;
        /// <summary>
        /// Converts Expression-typed values, given the resources listed in the definition's
        /// expression definition.
        /// </summary>
        private readonly LazyObject<IExpressionValueMapper> _expressionValueMapper;
        /// <summary>
        /// Builds a definition's display name from its parameter type, value type and the chosen
        /// time unit.
        /// </summary>
        private readonly LazyObject<ITimeUnitService> _timeUnitService;

        public ParameterValuesMapper(LazyObject<IEmptyValuesGenerator> emptyValuesGenerator,
                                     LazyObject<IExpressionValueMapper> expressionValueMapper,
                                     LazyObject<ITimeUnitService> timeUnitService)
        {
            // Only the wrappers are stored here; each dependency is reached through .Value at the
            // point of use, never in the constructor.
            _emptyValuesGenerator = emptyValuesGenerator;
            _expressionValueMapper = expressionValueMapper;
            _timeUnitService = timeUnitService;
        }

        /// <summary>
        /// Maps time parameters; output entries follow the order of
        /// parameterListDefinition.ParametersItems, and timeUnit only affects the display names set
        /// in GetParameterValue.
        /// </summary>
        public ParameterListValues GetTimeParametersValues(TimeParameters timeParameters,
                                                           ParameterListDefinition parameterListDefinition, TimeUnit timeUnit)
        {
            var parameterValuesList = new ParameterListValues();
            parameterValuesList.ParametersValues = new List<ParameterValues>();

            // A null group is replaced by a fresh instance so the property reads below do not
            // dereference null; any property left null on it then yields the generator's empty
            // values.
            if (timeParameters == null)
            {
                timeParameters = new TimeParameters();
            }

            // ParametersItems is read without a null check, so the definition list must carry it.
            foreach (ParameterDefinition parameterDefinition in parameterListDefinition.ParametersItems)
            {
                // This default is kept when the parsed type matches no case below, e.g. a
                // definition named Priority in the time list yields a bare ParameterValues with no
                // name or item, and it is still added.
                var parameterValues = new ParameterValues();

                // Enum.Parse is case-sensitive here and throws ArgumentException when the internal
                // name is not a member of ElementParameterDefinitionType, which aborts the whole
                // list.
                var elementParameterDefinitionType = (ElementParameterDefinitionType)System.Enum.Parse(
                    typeof(ElementParameterDefinitionType), parameterDefinition.ParameterInternalName);

                switch (elementParameterDefinitionType)
                {
                    case ElementParameterDefinitionType.TransferTime:
                        parameterValues = GetParameterValue(parameterDefinition, timeParameters.TransferTime, timeUnit);
                        break;
                    case ElementParameterDefinitionType.QueueTime:
                        parameterValues = GetParameterValue(parameterDefinition, timeParameters.QueueTime, timeUnit);
                        break;
                    case ElementParameterDefinitionType.WaitTime:
                        parameterValues = GetParameterValue(parameterDefinition, timeParameters.WaitTime, timeUnit);
                        break;
                    case ElementParameterDefinitionType.SetUpTime:
                        parameterValues = GetParameterValue(parameterDefinition, timeParameters.SetUpTime, timeUnit);
                        break;
                    case ElementParameterDefinitionType.ProcessingTime:
                        parameterValues = GetParameterValue(parameterDefinition, timeParameters.ProcessingTime, timeUnit);
                        break;
                    case ElementParameterDefinitionType.ValidationTime:
                        parameterValues = GetParameterValue(parameterDefinition, timeParameters.ValidationTime, timeUnit);
                        break;
                    case ElementParameterDefinitionType.ReworkTime:
                        parameterValues = GetParameterValue(parameterDefinition, timeParameters.ReworkTime, timeUnit);
                        break;
                }

                // Added before filtering, one entry per definition, so positions line up with the
                // definition list until nulls are removed.
                parameterValuesList.ParametersValues.Add(parameterValues);
            }

            // Drops null entries, which can come only from GetParameterValue or the empty-values
            // generator; the unmatched ParameterValues placeholders are non-null and stay.
            parameterValuesList.ParametersValues = parameterValuesList.ParametersValues
                                                                    .Where(p => p != null)
                                                                    .ToList();

            return parameterValuesList;
        }

        /// <summary>
        /// Same flow as GetTimeParametersValues, for the four control parameters; timeUnit is
        /// forwarded though only the display-name lookup uses it.
        /// </summary>
        public ParameterListValues GetControlParametersValues(ControlParameters controlParameters,
                                                              ParameterListDefinition parameterListDefinition,
                                                              TimeUnit timeUnit)
        {
            var parameterValuesList = new ParameterListValues();
            parameterValuesList.ParametersValues = new List<ParameterValues>();

            if (controlParameters == null)
            {
                controlParameters = new ControlParameters();
            }

            foreach (ParameterDefinition parameterDefinition in parameterListDefinition.ParametersItems)
            {
                var parameterValues = new ParameterValues();

                var elementParameterDefinitionType = (ElementParameterDefinitionType)System.Enum.Parse(
                    typeof(ElementParameterDefinitionType), parameterDefinition.ParameterInternalName);

                switch (elementParameterDefinitionType)
                {
                    case ElementParameterDefinitionType.TriggerCount:
                        parameterValues = GetParameterValue(parameterDefinition, controlParameters.TriggerCount, timeUnit);
                        break;
                    case ElementParameterDefinitionType.InterTriggerTimer:
                        parameterValues = GetParameterValue(parameterDefinition, controlParameters.InterTriggerTimer, timeUnit);
                        break;
                    case ElementParameterDefinitionType.Probability:
                        parameterValues = GetParameterValue(parameterDefinition, controlParameters.Probability, timeUnit);
                        break;
                    case ElementParameterDefinitionType.Condition:
                        parameterValues = GetParameterValue(parameterDefinition, controlParameters.Condition, timeUnit);
                        break;
                }

                parameterValuesList.ParametersValues.Add(parameterValues);
            }

            // Same null filter as the time mapping.
            parameterValuesList.ParametersValues = parameterValuesList.ParametersValues
                .Where(p => p != null)
                .ToList();

            return parameterValuesList;
        }

        /// <summary>
        /// Same flow for FixedCost and UnitCost; any other name in the definition list produces an
        /// empty placeholder entry.
        /// </summary>
        public ParameterListValues GetCostParametersValues(CostParameters costParameters, ParameterListDefinition parameterListDefinition, TimeUnit timeUnit)
        {
            var parameterValuesList = new ParameterListValues();
            parameterValuesList.ParametersValues = new List<ParameterValues>();

            if (costParameters == null)
            {
                costParameters = new CostParameters();
            }

            foreach (ParameterDefinition parameterDefinition in parameterListDefinition.ParametersItems)
            {
                var parameterValues = new ParameterValues();

                var elementParameterDefinitionType = (ElementParameterDefinitionType)System.Enum.Parse(
                    typeof(ElementParameterDefinitionType), parameterDefinition.ParameterInternalName);

                switch (elementParameterDefinitionType)
                {
                    case ElementParameterDefinitionType.FixedCost:
                        parameterValues = GetParameterValue(parameterDefinition, costParameters.FixedCost, timeUnit);
                        break;
                    case ElementParameterDefinitionType.UnitCost:
                        parameterValues = GetParameterValue(parameterDefinition, costParameters.UnitCost, timeUnit);
                        break;
                }

                parameterValuesList.ParametersValues.Add(parameterValues);
            }

            parameterValuesList.ParametersValues = parameterValuesList.ParametersValues
                .Where(p => p != null)
                .ToList();

            return parameterValuesList;
        }

        /// <summary>
        /// Same flow for Priority and Interruptible.
        /// </summary>
        public ParameterListValues GetPriorityParametersValues(PriorityParameters priorityParameters, ParameterListDefinition parameterListDefinition, TimeUnit timeUnit)
        {
            var parameterValuesList = new ParameterListValues();
            parameterValuesList.ParametersValues = new List<ParameterValues>();

            if (priorityParameters == null)
            {
                priorityParameters = new PriorityParameters();
            }

            foreach (ParameterDefinition parameterDefinition in parameterListDefinition.ParametersItems)
            {
                var parameterValues = new ParameterValues();

                var elementParameterDefinitionType = (ElementParameterDefinitionType)System.Enum.Parse(
                    typeof(ElementParameterDefinitionType), parameterDefinition.ParameterInternalName);

                switch (elementParameterDefinitionType)
                {
                    case ElementParameterDefinitionType.Priority:
                        parameterValues = GetParameterValue(parameterDefinition, priorityParameters.Priority, timeUnit);
                        break;
                    case ElementParameterDefinitionType.Interruptible:
                        parameterValues = GetParameterValue(parameterDefinition, priorityParameters.Interruptible, timeUnit);
                        break;
                }

                parameterValuesList.ParametersValues.Add(parameterValues);
            }

            parameterValuesList.ParametersValues = parameterValuesList.ParametersValues
                .Where(p => p != null)
                .ToList();

            return parameterValuesList;
        }

        /// <summary>
        /// Same flow for Availability, Quantity and Selection.
        /// </summary>
        public ParameterListValues GetResourceParametersValues(ResourceParameters resourceParameters, ParameterListDefinition parameterListDefinition, TimeUnit timeUnit)
        {
            var parameterValuesList = new ParameterListValues();
            parameterValuesList.ParametersValues = new List<ParameterValues>();

            if (resourceParameters == null)
            {
                resourceParameters = new ResourceParameters();
            }

            foreach (ParameterDefinition parameterDefinition in parameterListDefinition.ParametersItems)
            {
                var parameterValues = new ParameterValues();

                var elementParameterDefinitionType = (ElementParameterDefinitionType)System.Enum.Parse(
                    typeof(ElementParameterDefinitionType), parameterDefinition.ParameterInternalName);

                switch (elementParameterDefinitionType)
                {
                    case ElementParameterDefinitionType.Availability:
                        parameterValues = GetParameterValue(parameterDefinition, resourceParameters.Availability, timeUnit);
                        break;
                    case ElementParameterDefinitionType.Quantity:
                        parameterValues = GetParameterValue(parameterDefinition, resourceParameters.Quantity, timeUnit);
                        break;
                    case ElementParameterDefinitionType.Selection:
                        parameterValues = GetParameterValue(parameterDefinition, resourceParameters.Selection, timeUnit);
                        break;
                }

                parameterValuesList.ParametersValues.Add(parameterValues);
            }

            parameterValuesList.ParametersValues = parameterValuesList.ParametersValues
                .Where(p => p != null)
                .ToList();

            return parameterValuesList;
        }

        /// <summary>
        /// Builds one entry: a blank from the generator when the parameter is missing, otherwise
        /// the internal name, the converted first value item and the requested result types.
        /// </summary>
        private ParameterValues GetParameterValue(ParameterDefinition parameterDefinition, Parameter parameter, TimeUnit timeUnit)
        {
            if (parameter == null)
            {
                // The generator's result is returned as is, so the DisplayName update and
                // ResultRequest handling below do not apply to it.
                return _emptyValuesGenerator.Value.GetEmptyParameterValues(parameterDefinition);
            }

            var parameterValue = new ParameterValues();
            // Taken from the definition, not the parameter, so the entry carries the name of the
            // definition that requested it.
            parameterValue.ParameterInternalName = parameterDefinition.ParameterInternalName;

            // Only Items[0] is read, so a non-null Items is expected to hold at least one value;
            // further items are ignored.
            if (parameter.Items != null)
            {
                // Parsed again from the same name, which the caller has already parsed
                // successfully.
                var elementParameterDefinitionType = (ElementParameterDefinitionType)System.Enum.Parse(
                    typeof(ElementParameterDefinitionType), parameterDefinition.ParameterInternalName);

                // The type comes from the stored value rather than the definition, so the label
                // follows what is actually saved.
                ParameterValueType dataType = parameter.Items[0].ParameterValueType;

                // Writes into the caller's definition, so that same ParameterDefinition object
                // shows the unit-dependent label after this call; when Items is null the label is
                // left untouched.
                parameterDefinition.DisplayName = _timeUnitService.Value.GetDisplayName(elementParameterDefinitionType, dataType, timeUnit);

                parameterValue.Item = GetParameterValueItems(parameter.Items[0], parameterDefinition);
            }

            // Always non-null, empty when the parameter requests no results, so callers can
            // enumerate it directly.
            parameterValue.ResultRequest = new List<string>();
            if (parameter.ResultRequest != null)
            {
                foreach (ResultType itemResultType in parameter.ResultRequest)
                {
                    // Each ResultType is stored as its enum name, in source order.
                    parameterValue.ResultRequest.Add(itemResultType.ToString());
                }
            }

            return parameterValue;
        }

        /// <summary>
        /// Thin forwarder to GetItemValueByDataType.
        /// </summary>
        private ParameterValueItem GetParameterValueItems(ParameterValue item, ParameterDefinition parameterDefinition)
        {
            return GetItemValueByDataType(item, parameterDefinition);
        }

        /// <summary>
        /// Converts one typed value into a ParameterValueItem whose DataType is the value-type name
        /// and whose Value holds a simple string, positional distribution strings, an enumeration
        /// list or an expression view value.
        /// </summary>
        private ParameterValueItem GetItemValueByDataType(ParameterValue item, ParameterDefinition parameterDefinition)
        {
            // Read before the switch for every type, so the definition needs at least one valid
            // data type with one item even though the string is used only for an empty
            // enumeration.
            var itemDataTypeString = parameterDefinition.ValidDataTypes[0].Items[0].Type;

            var parameterValueItem = new ParameterValueItem();
            // The enum name of the tag, e.g. Triangular or Enumeration.
            parameterValueItem.DataType = item.ParameterValueType.ToString();

            // Each case casts item to the class matching its tag; an item whose runtime class does
            // not match throws InvalidCastException. A tag with no case leaves Value as the
            // ParameterValueItem constructor set it.
            switch (item.ParameterValueType)
            {
                // Distributions fill Value1 to Value4 by position, so the view must read the same
                // slots; here Value1 is Probability and Value2 is Trials.
                case ParameterValueType.Binomial:
                    parameterValueItem.Value = new ParamValue
                    {
                        DistributionValue = new DistributionValue
                        {
                            Value1 = ((BinomialDistribution)item).Probability.ToString(),
                            Value2 = ((BinomialDistribution)item).Trials.ToString()
                        }
                    };
                    break;
                case ParameterValueType.Beta:
                    parameterValueItem.Value = new ParamValue
                    {
                        DistributionValue = new DistributionValue
                        {
                            Value1 = ((BetaDistribution)item).Shape.ToString(),
                            Value2 = ((BetaDistribution)item).Scale.ToString()
                        }
                    };
                    break;
                case ParameterValueType.Boolean:
                    // Lowercased, so true becomes "true" rather than .NET's "True".
                    parameterValueItem.Value = new ParamValue
                    {
                        SimpleValue = ((BooleanParameter)item).Value.ToString().ToLower()
                    };
                    break;
                case ParameterValueType.DateTime:
                    parameterValueItem.Value = new ParamValue
                    {
                        SimpleValue = ((DateTimeParameter)item).Value.ToString()
                    };
                    break;
                case ParameterValueType.Duration:
                    // Duration is taken as a string without conversion.
                    parameterValueItem.Value = new ParamValue
                    {
                        SimpleValue = ((DurationParameter)item).Value
                    };
                    break;
                case ParameterValueType.Erlang:
                    parameterValueItem.Value = new ParamValue
                    {
                        DistributionValue = new DistributionValue
                        {
                            Value1 = ((ErlangDistribution)item).Mean.ToString(),
                            Value2 = ((ErlangDistribution)item).K.ToString()
                        }
                    };
                    break;
                case ParameterValueType.Floating:
                    // Parameterless ToString: if Value is a .NET numeric type, the current culture
                    // picks the decimal separator, so 2.5 may appear as 2,5.
                    parameterValueItem.Value = new ParamValue
                    {
                        SimpleValue = ((FloatingParameter)item).Value.ToString()
                    };
                    break;
                case ParameterValueType.Gamma:
                    parameterValueItem.Value = new ParamValue
                    {
                        DistributionValue = new DistributionValue
                        {
                            Value1 = ((GammaDistribution)item).Shape.ToString(),
                            Value2 = ((GammaDistribution)item).Scale.ToString()
                        }
                    };
                    break;
                case ParameterValueType.LogNormal:
                    parameterValueItem.Value = new ParamValue
                    {
                        DistributionValue = new DistributionValue
                        {
                            Value1 = ((LogNormalDistribution)item).Mean.ToString(),
                            Value2 = ((LogNormalDistribution)item).StandardDeviation.ToString()
                        }
                    };
                    break;
                case ParameterValueType.NegativeExponential:
                    // One-parameter distribution, so only Value1 (Mean) is set; Poisson below does
                    // the same.
                    parameterValueItem.Value = new ParamValue
                    {
                        DistributionValue = new DistributionValue
                        {
                            Value1 = ((NegativeExponentialDistribution)item).Mean.ToString()
                        }
                    };
                    break;
                case ParameterValueType.None:
                    // None gives an empty ParamValue with no simple, distribution, enumeration or
                    // expression value.
                    parameterValueItem.Value = new ParamValue();
                    break;
                case ParameterValueType.Normal:
                    parameterValueItem.Value = new ParamValue
                    {
                        DistributionValue = new DistributionValue
                        {
                            Value1 = ((NormalDistribution)item).Mean.ToString(),
                            Value2 = ((NormalDistribution)item).StandardDeviation.ToString()
                        }
                    };
                    break;
                case ParameterValueType.Numerical:
                    parameterValueItem.Value = new ParamValue
                    {
                        SimpleValue = ((NumericParameter)item).Value.ToString()
                    };
                    break;
                case ParameterValueType.Poisson:
                    parameterValueItem.Value = new ParamValue
                    {
                        DistributionValue = new DistributionValue
                        {
                            Value1 = ((PoissonDistribution)item).Mean.ToString()
                        }
                    };
                    break;
                case ParameterValueType.String:
                    parameterValueItem.Value = new ParamValue
                    {
                        SimpleValue = ((StringParameter)item).Value
                    };
                    break;
                case ParameterValueType.Triangular:
                    // Slot order is Mode, Minimum, Maximum, not ascending; a mode of 5 with range
                    // 2 to 9 becomes Value1 "5", Value2 "2", Value3 "9".
                    parameterValueItem.Value = new ParamValue
                    {
                        DistributionValue = new DistributionValue
                        {
                            Value1 = ((TriangularDistribution)item).Mode.ToString(),
                            Value2 = ((TriangularDistribution)item).Minimum.ToString(),
                            Value3 = ((TriangularDistribution)item).Maximum.ToString()
                        }
                    };
                    break;
                case ParameterValueType.TruncatedNormal:
                    // The only case that fills all four slots: mean, standard deviation, then the
                    // truncation bounds.
                    parameterValueItem.Value = new ParamValue
                    {
                        DistributionValue = new DistributionValue
                        {
                            Value1 = ((TruncatedNormalDistribution)item).Mean.ToString(),
                            Value2 = ((TruncatedNormalDistribution)item).StandardDeviation.ToString(),
                            Value3 = ((TruncatedNormalDistribution)item).Minimum.ToString(),
                            Value4 = ((TruncatedNormalDistribution)item).Maximum.ToString()
                        }
                    };
                    break;
                case ParameterValueType.Uniform:
                    parameterValueItem.Value = new ParamValue
                    {
                        DistributionValue = new DistributionValue
                        {
                            Value1 = ((UniformDistribution)item).Minimum.ToString(),
                            Value2 = ((UniformDistribution)item).Maximum.ToString()
                        }
                    };
                    break;
                case ParameterValueType.Weibull:
                    parameterValueItem.Value = new ParamValue
                    {
                        DistributionValue = new DistributionValue
                        {
                            Value1 = ((WeibullDistribution)item).Shape.ToString(),
                            Value2 = ((WeibullDistribution)item).Scale.ToString()
                        }
                    };
                    break;
                case ParameterValueType.Enumeration:
                    // The 'as' cast yields null for an item that is not an EnumParameter, and the
                    // Items read below then throws NullReferenceException.
                    var enumerationParameter = item as EnumParameter;
                    parameterValueItem.Value = new ParamValue();
                    parameterValueItem.Value.EnumValue = new EnumerationValue();
                    // Items is always a non-null list, even when the enumeration has no values.
                    parameterValueItem.Value.EnumValue.Items = new List<ParamValue>();

                    // With no values there is no item to take a type from, so ItemsType falls back
                    // to the first type declared in the definition's valid data types.
                    if (enumerationParameter.Items == null || enumerationParameter.Items.Count == 0)
                    {
                        parameterValueItem.Value.EnumValue.ItemsType = itemDataTypeString;
                        break;
                    }

                    // Otherwise the first value's type names the whole list; later values of
                    // another type are still converted but not reflected in ItemsType.
                    parameterValueItem.Value.EnumValue.ItemsType = enumerationParameter.Items[0]
                                                                                       .ParameterValueType.ToString();
                                           
                    foreach (ParameterValue enumItem in ((EnumParameter)item).Items)
                    {
                        var enumItemValue = new ParamValue();
                        // Each value becomes a simple string; types GetEnumItemValueByDataType
                        // does not handle come back as an empty string and are kept in the list.
                        enumItemValue.SimpleValue = GetEnumItemValueByDataType(enumItem);

                        parameterValueItem.Value.EnumValue.Items.Add(enumItemValue);
                    }
                    break;
                case ParameterValueType.Expression:
                    // Expression values go through the expression mapper together with the
                    // definition's resource list; ExpressionDefinition, ResourcesDefinition and
                    // Resources are dereferenced without null checks.
                    parameterValueItem.Value = new ParamValue
                    {
                        ExpressionValue = _expressionValueMapper.Value
                                                        .GetViewValue(item,
                                                                      parameterDefinition
                                                                          .ExpressionDefinition
                                                                          .ResourcesDefinition
                                                                          .Resources
                            )
                    };
                    break;
            }

            return parameterValueItem;
        }

        /// <summary>
        /// Formats one enumeration value as a string for six value types, with the same formatting
        /// as the matching simple cases above, e.g. Boolean lowercased.
        /// </summary>
        private string GetEnumItemValueByDataType(ParameterValue enumerationItem)
        {
            if (enumerationItem.ParameterValueType == ParameterValueType.String)
            {
                return ((StringParameter)enumerationItem).Value;
            }

            if (enumerationItem.ParameterValueType == ParameterValueType.Numerical)
            {
                return ((NumericParameter)enumerationItem).Value.ToString();
            }

            if (enumerationItem.ParameterValueType == ParameterValueType.Floating)
            {
                return ((FloatingParameter)enumerationItem).Value.ToString();
            }

            if (enumerationItem.ParameterValueType == ParameterValueType.Duration)
            {
                return ((DurationParameter)enumerationItem).Value;
            }

            if (enumerationItem.ParameterValueType == ParameterValueType.DateTime)
            {
                // DateTime values are returned as stored, since Value is used directly as a string
                // here.
                return ((DateTimeParameter)enumerationItem).Value;
            }

            if (enumerationItem.ParameterValueType == ParameterValueType.Boolean)
            {
                return ((BooleanParameter)enumerationItem).Value.ToString().ToLower();
            }

            // Any other type, including distributions and nested enumerations, yields string.Empty
            // rather than an error.
            return string.Empty;
        }
    }
}
