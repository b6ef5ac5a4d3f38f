/*
 * Converts the editor's presentation-model parameter values for one element into a BPSim
 * ElementParameters business object. ToBusinessModel walks the value groups and sends each group
 * to a helper chosen by the group's name (time, control, cost, priority or resource). Each helper
 * builds one Parameter per entry through CreateParameter and CreatePafParameter.
 * CreatePafParameter turns a single item into a typed BPSim value: a simple value, an expression,
 * a distribution or an enumeration. A group is attached to the result only when at least one of
 * its slots received a value, so empty groups stay null in the business model. The class keeps no
 * state between calls other than the injected expression mapper.
 */
using PrireNor.PM.BusinessEntities.BPMN20.Attributes;
using System.Collections.Generic;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter.Mappers.Values;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter.Mappers
{
    /// <summary>
    /// Maps the Presentation Model values to the business model.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class UpdatePresentationModelMapper : IUpdatePresentationModelMapper
    {
        #region Variables

        /// <summary>
        /// Read only in the expression branch of CreatePafParameter, through its Value property.
        /// </summary>
        private LazyObject<IExpressionValueMapper> _expressionValueMapper;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdatePresentationModelMapper"/>.
        /// </summary>
        public UpdatePresentationModelMapper(LazyObject<IExpressionValueMapper> expressionValueMapper)
        {
            _expressionValueMapper = expressionValueMapper;
        }

        #endregion

        #region Methods

        #region Inherited

        #region IUpdatePresentationModelMapper

        /// <summary>
        /// Converts a list of PresentationModel ParameterValues to a list of ParameterValues of the business model.
        /// </summary>
        /// <param name="parametersDefinitions">The list of parameters definitions</param>
        /// <param name="parametersValues">The list of parameters values</param>
        /// <returns>A list of ParameterValues</returns>
        public ElementParameters ToBusinessModel(ElementParametersDefinition parametersDefinitions, ElementParameterValues parametersValues)
        {
            // Starts with every group property unset; only groups that end up with at least one
            // filled slot are assigned below.
            ElementParameters businessParameters = new ElementParameters();

            // The parametersDefinitions argument is not consulted; matching relies on the internal
            // names carried by the values themselves.
            foreach (ParametersGroupValue groupParameters in parametersValues.AllParametersValues.GroupsValues)
            {
                // Group names are compared with ordinal, case-sensitive string.Equals against the
                // enum member names, so a group whose name matches none of the five is skipped
                // without error. The checks are separate ifs rather than else-ifs, but one name
                // can match only one of them.
                if (groupParameters.GroupInternalName.Equals(ElementParameterType.TimeParameters.ToString()))
                {
                    TimeParameters timeParameters = new TimeParameters();
                    // Entries are applied in list order, so if two entries share an internal name,
                    // the later non-empty one replaces the earlier in the same slot.
                    foreach (ParameterValues timeParameter in groupParameters.GroupValues.ParametersValues)
                    {
                        CreateTimeParameter(timeParameters, timeParameter);
                    }
                    // Every entry may have been skipped because it had no value. In that case the
                    // group is left unassigned, and the business model carries no empty
                    // TimeParameters block. If the same group name appears twice, a later
                    // non-empty group replaces an earlier one.
                    if (timeParameters.TransferTime != null || timeParameters.QueueTime != null ||
                        timeParameters.WaitTime != null || timeParameters.SetUpTime != null || 
                        timeParameters.ProcessingTime != null || timeParameters.ValidationTime != null || 
                        timeParameters.ReworkTime != null)
                    {
                        businessParameters.TimeParameters = timeParameters;
                    }
                }
                if (groupParameters.GroupInternalName.Equals(ElementParameterType.ControlParameters.ToString()))
                {
                    ControlParameters controlParameters = new ControlParameters();
                    foreach (ParameterValues controlParameter in groupParameters.GroupValues.ParametersValues)
                    {
                        CreateControlParameter(controlParameters, controlParameter);
                    }
                    // Same rule as for time parameters: the control block is attached only when at
                    // least one of its four slots is filled.
                    if (controlParameters.Probability != null || controlParameters.InterTriggerTimer != null ||
                        controlParameters.TriggerCount != null || controlParameters.Condition != null)
                    {
                        businessParameters.ControlParameters = controlParameters;
                    }
                }
                if (groupParameters.GroupInternalName.Equals(ElementParameterType.CostParameters.ToString()))
                {
                    CostParameters costParameters = new CostParameters();
                    foreach (ParameterValues costParameter in groupParameters.GroupValues.ParametersValues)
                    {
                        CreateCostParameter(costParameters, costParameter);
                    }
                    // Cost has only two slots, so the block is kept when either of them is set.
                    if (costParameters.UnitCost != null || costParameters.FixedCost != null)
                    {
                        businessParameters.CostParameters = costParameters;
                    }
                }
                if (groupParameters.GroupInternalName.Equals(ElementParameterType.PriorityParameters.ToString()))
                {
                    PriorityParameters priorityParameters = new PriorityParameters();
                    foreach (ParameterValues priorityParameter in groupParameters.GroupValues.ParametersValues)
                    {
                        CreatePriorityParameter(priorityParameters, priorityParameter);
                    }
                    // The priority block is kept only when Interruptible or Priority received a
                    // value.
                    if (priorityParameters.Interruptible != null || priorityParameters.Priority != null)
                    {
                        businessParameters.PriorityParameters = priorityParameters;
                    }
                }
                if (groupParameters.GroupInternalName.Equals(ElementParameterType.ResourceParameters.ToString()))
                {
                    ResourceParameters resourceParameters = new ResourceParameters();
                    foreach (ParameterValues resourceParameter in groupParameters.GroupValues.ParametersValues)
                    {
                        CreateResourceParameter(resourceParameters, resourceParameter);
                    }
                    // The resource block is kept only when availability, quantity or selection
                    // received a value.
                    if (resourceParameters.Availability != null || resourceParameters.Quantity != null ||
                        resourceParameters.Selection != null)
                    {
                        businessParameters.ResourceParameters = resourceParameters;
                    }
                }
            }

            return businessParameters;
        }
        #endregion
        #endregion

        #region Helpers
        /// <summary>
        /// Creates a pafTime parameter from a particular parameter details
        /// </summary>
        /// <param name="timeParameters">Current businessTime Parameters</param>
        /// <param name="parameterValues">Parameter values to convert</param>
        private void CreateTimeParameter(TimeParameters timeParameters, ParameterValues parameterValues)
        {
            // Always returns a Parameter object. Its Items list holds exactly one value when the
            // presentation item converted, and none otherwise.
            Parameter valueParameter = CreateParameter(parameterValues);
            
            // An entry with nothing to convert is dropped here, before its internal name is
            // parsed. An empty row therefore never reaches Enum.Parse and never fills a slot.
            if (valueParameter.Items.Count > 0)
            {
                // Result requests are attached only to parameters that are kept. A null or empty
                // request list yields an empty list, not null.
                valueParameter.ResultRequest = GetResultTypes(parameterValues.ResultRequest);

                // The internal name must exactly match an ElementParameterDefinitionType member,
                // or Enum.Parse throws ArgumentException. A name that parses but is not a time
                // slot, such as a cost parameter name, matches no case and is silently ignored.
                switch ((ElementParameterDefinitionType)System.Enum.Parse(typeof(ElementParameterDefinitionType), parameterValues.ParameterInternalName))
                {
                    case ElementParameterDefinitionType.TransferTimeParameter:
                        timeParameters.TransferTime = valueParameter;
                        break;

                    case ElementParameterDefinitionType.QueueTimeParameter:
                        timeParameters.QueueTime = valueParameter;
                        break;

                    case ElementParameterDefinitionType.WaitTimeParameter:
                        timeParameters.WaitTime = valueParameter;
                        break;

                    case ElementParameterDefinitionType.SetUpTimeParameter:
                        timeParameters.SetUpTime = valueParameter;
                        break;

                    case ElementParameterDefinitionType.ProcessingTimeParameter:
                        timeParameters.ProcessingTime = valueParameter;
                        break;

                    case ElementParameterDefinitionType.ValidationTimeParameter:
                        timeParameters.ValidationTime = valueParameter;
                        break;
                    // This is the seventh time slot; it matches the seventh field tested in the
                    // group check in ToBusinessModel.
                    case ElementParameterDefinitionType.ReworkTimeParameter:
                        timeParameters.ReworkTime = valueParameter;
                        break;
                }
            }
        }

        /// <summary>
        /// Creates a paf Control parameter from a particular parameter details
        /// </summary>
        /// <param name="controlParameters">Current business control Parameters</param>
        /// <param name="parameterValues">Parameter values to convert</param>
        private void CreateControlParameter(ControlParameters controlParameters, ParameterValues parameterValues)
        {
            // Same pattern as CreateTimeParameter: build the value, drop it if empty, then route
            // it by internal name to one of the four control slots.
            Parameter valueParameter = CreateParameter(parameterValues);

            if (valueParameter.Items.Count > 0)
            {
                valueParameter.ResultRequest = GetResultTypes(parameterValues.ResultRequest);

                // An unknown name throws. A known name from another group falls through the
                // switch, and the control block is left unchanged.
                switch ((ElementParameterDefinitionType)System.Enum.Parse(typeof(ElementParameterDefinitionType), parameterValues.ParameterInternalName))
                {
                    case ElementParameterDefinitionType.InterTriggerTimerParameter:
                        controlParameters.InterTriggerTimer = valueParameter;
                        break;

                    case ElementParameterDefinitionType.TriggerCountParameter:
                        controlParameters.TriggerCount = valueParameter;
                        break;

                    case ElementParameterDefinitionType.ConditionParameter:
                        controlParameters.Condition = valueParameter;
                        break;

                    case ElementParameterDefinitionType.ProbabilityParameter:
                        controlParameters.Probability = valueParameter;
                        break;
                }
            }
        }

        /// <summary>
        /// Creates a paf Cost parameter from a particular parameter details
        /// </summary>
        /// <param name="costParameters">Current business Costs Parameters</param>
        /// <param name="parameterValues">Parameter values to convert</param>
        private void CreateCostParameter(CostParameters costParameters, ParameterValues parameterValues)
        {
            // Only FixedCostParameter and UnitCostParameter are routed; any other valid internal
            // name is ignored.
            Parameter valueParameter = CreateParameter(parameterValues);

            if (valueParameter.Items.Count > 0)
            {
                valueParameter.ResultRequest = GetResultTypes(parameterValues.ResultRequest);

                switch ((ElementParameterDefinitionType)System.Enum.Parse(typeof(ElementParameterDefinitionType), parameterValues.ParameterInternalName))
                {
                    case ElementParameterDefinitionType.FixedCostParameter:
                        costParameters.FixedCost = valueParameter;
                        break;

                    case ElementParameterDefinitionType.UnitCostParameter:
                        costParameters.UnitCost = valueParameter;
                        break;
                }
            }
        }

        /// <summary>
        /// Creates a paf Priority parameter from a particular parameter details
        /// </summary>
        /// <param name="priorityParameters">Current paf Priority Parameters</param>
        /// <param name="parameterValues">Parameter values to convert</param>
        private void CreatePriorityParameter(PriorityParameters priorityParameters, ParameterValues parameterValues)
        {
            // Priority entries follow the same drop-if-empty, then parse-and-route sequence as the
            // other helpers.
            Parameter valueParameter = CreateParameter(parameterValues);

            if (valueParameter.Items.Count > 0)
            {
                valueParameter.ResultRequest = GetResultTypes(parameterValues.ResultRequest);

                switch ((ElementParameterDefinitionType)System.Enum.Parse(typeof(ElementParameterDefinitionType), parameterValues.ParameterInternalName))
                {
                    // Interruptible is stored as a generic Parameter. Its item type comes from the
                    // presentation DataType, typically a BooleanParameter when the editor sends a
                    // boolean.
                    case ElementParameterDefinitionType.InterruptibleParameter:
                        priorityParameters.Interruptible = valueParameter;
                        break;

                    case ElementParameterDefinitionType.PriorityParameter:
                        priorityParameters.Priority = valueParameter;
                        break;
                }
            }
        }

        /// <summary>
        /// Creates a paf Resource parameter from a particular parameter details
        /// </summary>
        /// <param name="resourceParameters">Current paf Resource Parameters</param>
        /// <param name="parameterValues">Parameter values to convert</param>
        private void CreateResourceParameter(ResourceParameters resourceParameters, ParameterValues parameterValues)
        {
            // Resource entries are routed to Availability, Quantity or Selection; other internal
            // names leave the block untouched.
            Parameter valueParameter = CreateParameter(parameterValues);

            if (valueParameter.Items.Count > 0)
            {
                valueParameter.ResultRequest = GetResultTypes(parameterValues.ResultRequest);

                switch ((ElementParameterDefinitionType)System.Enum.Parse(typeof(ElementParameterDefinitionType), parameterValues.ParameterInternalName))
                {
                    case ElementParameterDefinitionType.AvailabilityParameter:
                        resourceParameters.Availability = valueParameter;
                        break;

                    case ElementParameterDefinitionType.QuantityParameter:
                        resourceParameters.Quantity = valueParameter;
                        break;

                    case ElementParameterDefinitionType.SelectionParameter:
                        resourceParameters.Selection = valueParameter;
                        break;
                }
            }
        }

        /// <summary>
        /// Creates a paf parameter from a particular parameter value
        /// </summary>
        /// <param name="parameterValues">Parameter values to convert</param>
        private Parameter CreateParameter(ParameterValues parameterValues)
        {
            // A new Parameter is created for each entry, so no Items list is shared between slots.
            Parameter parafParameter = new Parameter();
            // Converts the entry's single presentation item. A null result means the item was
            // empty or its DataType did not fit the value kind it carried.
            ParameterValue itemReturn = CreatePafParameter(parameterValues.Item);

            if (itemReturn != null)
            {
                // At most one item is added, so callers can treat Items.Count > 0 as "this entry
                // has a value".
                parafParameter.Items.Add(itemReturn);
            }

            return parafParameter;
        }

        /// <summary>
        /// Convert a string array to businessModel BPSim ResultType
        /// </summary>
        /// <param name="resultRequest">Contains all result request of a parameter</param>
        /// <returns>a list of ResultType</returns>
        private List<ResultType> GetResultTypes(List<string> resultRequest)
        {
            // A fresh list is returned on every call, even when there is nothing to convert.
            List<ResultType> resultTypeList = new List<ResultType>();

            if (resultRequest != null && resultRequest.Count > 0)
            {
                foreach (string result in resultRequest)
                {
                    // Each string must name a ResultType member with matching case, or be a
                    // numeric string, which Enum.Parse also accepts. Any other string throws
                    // ArgumentException and aborts the whole ToBusinessModel call.
                    ResultType item = (ResultType)System.Enum.Parse(typeof(ResultType), result);
                    resultTypeList.Add(item);
                }
            }

            return resultTypeList;
        }

        /// <summary>
        /// Converts a PresentationModel parameterValue to a BusinessModel parameterValue
        /// </summary>
        /// <param name="parameterValueItem">ParameterValueItem to convert from</param>
        private ParameterValue CreatePafParameter(ParameterValueItem parameterValueItem)
        {
            // Stays null when no branch below matches; callers read null as "no value".
            ParameterValue parafParameter = null;

            // The value kinds are checked in a fixed order: non-empty simple value first, then
            // expression, then distribution, then enumeration. Only the first kind that is present
            // is used. For example, a non-empty SimpleValue with DataType "BetaDistribution"
            // matches none of the simple types and returns null, even if a distribution value is
            // also present.
            if (!string.IsNullOrEmpty(parameterValueItem.Value.SimpleValue))
            {
                // DataType is compared with ordinal, case-sensitive Equals against
                // ParameterValueType member names. A DataType that names no member of this branch
                // leaves the result null.
                if (parameterValueItem.DataType.Equals(ParameterValueType.StringParameter.ToString()))
                {
                    var itemReturn = new StringParameter();
                    itemReturn.Value = parameterValueItem.Value.SimpleValue;
                    parafParameter = itemReturn;
                }else if (parameterValueItem.DataType.Equals(ParameterValueType.NumericParameter.ToString()))
                {
                    var itemReturn = new NumericParameter();
                    // Text that is not a valid Int64 becomes 0 through ConvertValueToInt64. For
                    // example, "42" gives 42, while "4.2" or "abc" gives 0, and the value is still
                    // marked as specified.
                    itemReturn.Value = ConvertValueToInt64(parameterValueItem.Value.SimpleValue);
                    itemReturn.ValueSpecified = true;
                    parafParameter = itemReturn;
                }else if (parameterValueItem.DataType.Equals(ParameterValueType.FloatingParameter.ToString()))
                {
                    var itemReturn = new FloatingParameter();
                    // Parsing follows the current culture, so "2.5" gives 2.5 only where '.' is
                    // the decimal separator; unparsable text becomes 0.
                    itemReturn.Value = ConvertValueToDouble(parameterValueItem.Value.SimpleValue);
                    itemReturn.ValueSpecified = true;
                    parafParameter = itemReturn;
                }else if (parameterValueItem.DataType.Equals(ParameterValueType.BooleanParameter.ToString()))
                {
                    var itemReturn = new BooleanParameter();
                    // string.CompareTo is case-sensitive, so only "true" gives true; "True", "1"
                    // or "yes" all give false.
                    itemReturn.Value = parameterValueItem.Value.SimpleValue.CompareTo("true") == 0 ? true : false;
                    itemReturn.ValueSpecified = true;
                    parafParameter = itemReturn;
                }else if (parameterValueItem.DataType.Equals(ParameterValueType.DurationParameter.ToString()))
                {
                    // Duration text is passed through as-is, with no format check.
                    var itemReturn = new DurationParameter();
                    itemReturn.Value = parameterValueItem.Value.SimpleValue;
                    if(!string.IsNullOrEmpty(itemReturn.Value))
                        parafParameter = itemReturn;
                }
                else if (parameterValueItem.DataType.Equals(ParameterValueType.DateTimeParameter.ToString()))
                {
                    var itemReturn = new DateTimeParameter();
                    // The date-time text is also copied without parsing; ValueSpecified is set on
                    // the assumption that the stored string is the value.
                    itemReturn.Value = parameterValueItem.Value.SimpleValue;
                    itemReturn.ValueSpecified = true;
                    parafParameter = itemReturn;
                }
            }
            else if (parameterValueItem.Value.ExpressionValue != null)
            {
                // An expression value is used only when DataType is ExpressionParameter. The
                // injected mapper builds the business value, and its result, including null,
                // becomes the return value.
                if (parameterValueItem.DataType.Equals(ParameterValueType.ExpressionParameter.ToString()))
                {
                    parafParameter = _expressionValueMapper.Value.GetModelValue(parameterValueItem.Value.ExpressionValue);
                }
            }
            else if (parameterValueItem.Value.DistributionValue != null)
            {
                // For every distribution, Value1 to Value4 map to the distribution's own fields in
                // a fixed order. Each text is parsed with the same 0-on-failure rules as simple
                // values, and every field is flagged as specified even when parsing failed.
                if (parameterValueItem.DataType.Equals(ParameterValueType.BetaDistribution.ToString()))
                {
                    var itemReturn = new BetaDistribution();
                    // For Beta, Gamma and Weibull, Value1 is the shape and Value2 is the scale.
                    itemReturn.Shape = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1);
                    itemReturn.ShapeSpecified = true;
                    itemReturn.Scale = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value2);
                    itemReturn.ScaleSpecified = true;
                    parafParameter = itemReturn;
                }
                else if (parameterValueItem.DataType.Equals(ParameterValueType.GammaDistribution.ToString()))
                {
                    var itemReturn = new GammaDistribution();
                    itemReturn.Shape = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1);
                    itemReturn.ShapeSpecified = true;
                    itemReturn.Scale = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value2);
                    itemReturn.ScaleSpecified = true;
                    parafParameter = itemReturn;
                }
                else if (parameterValueItem.DataType.Equals(ParameterValueType.WeibullDistribution.ToString()))
                {
                    var itemReturn = new WeibullDistribution();
                    itemReturn.Shape = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1);
                    itemReturn.ShapeSpecified = true;
                    itemReturn.Scale = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value2);
                    itemReturn.ScaleSpecified = true;
                    parafParameter = itemReturn;
                }else if (parameterValueItem.DataType.Equals(ParameterValueType.BinomialDistribution.ToString()))
                {
                    var itemReturn = new BinomialDistribution();
                    // Binomial mixes types: Value1 is a double probability, and Value2 is an
                    // integer trial count, so "10" gives 10 while "10.0" gives 0.
                    itemReturn.Probability = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1);
                    itemReturn.ProbabilitySpecified = true;
                    itemReturn.Trials = ConvertValueToInt64(parameterValueItem.Value.DistributionValue.Value2);
                    itemReturn.TrialsSpecified = true;
                    parafParameter = itemReturn;
                }
                else if (parameterValueItem.DataType.Equals(ParameterValueType.ErlangDistribution.ToString()))
                {
                    var itemReturn = new ErlangDistribution();
                    // Erlang takes Value1 as a double mean and Value2 as an integer K.
                    itemReturn.Mean = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1);
                    itemReturn.MeanSpecified = true;
                    itemReturn.K = ConvertValueToInt64(parameterValueItem.Value.DistributionValue.Value2);
                    itemReturn.KSpecified = true;
                    parafParameter = itemReturn;
                }
                else if (parameterValueItem.DataType.Equals(ParameterValueType.LogNormalDistribution.ToString()))
                {
                    var itemReturn = new LogNormalDistribution();
                    // Value1 is the mean and Value2 the standard deviation.
                    itemReturn.Mean = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1);
                    itemReturn.MeanSpecified = true;
                    itemReturn.StandardDeviation = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value2);
                    itemReturn.StandardDeviationSpecified = true;
                    parafParameter = itemReturn; 
                }
                else if (parameterValueItem.DataType.Equals(ParameterValueType.NormalDistribution.ToString()))
                {
                    var itemReturn = new NormalDistribution();
                    itemReturn.Mean = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1);
                    itemReturn.MeanSpecified = true;
                    itemReturn.StandardDeviation = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value2);
                    itemReturn.StandardDeviationSpecified = true;
                    parafParameter = itemReturn; 
                }
                else if (parameterValueItem.DataType.Equals(ParameterValueType.UniformDistribution.ToString()))
                {
                    var itemReturn = new UniformDistribution();
                    // Value1 is the minimum and Value2 the maximum; the order of the two is not
                    // checked.
                    itemReturn.Minimum = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1);
                    itemReturn.MinimumSpecified = true;
                    itemReturn.Maximum = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value2);
                    itemReturn.MaximumSpecified = true;
                    parafParameter = itemReturn; 
                }
                else if (parameterValueItem.DataType.Equals(ParameterValueType.NegativeExponentialDistribution.ToString()))
                {
                    var itemReturn = new NegativeExponentialDistribution();
                    // Only Value1 is read; any other distribution fields are ignored.
                    itemReturn.Mean = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1);
                    itemReturn.MeanSpecified = true;
                    parafParameter = itemReturn; 
                }
                else if (parameterValueItem.DataType.Equals(ParameterValueType.PoissonDistribution.ToString()))
                {
                    var itemReturn = new PoissonDistribution();
                    // Poisson also reads only Value1, as the mean.
                    itemReturn.Mean = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1);
                    itemReturn.MeanSpecified = true;
                    parafParameter = itemReturn; 
                }
                else if (parameterValueItem.DataType.Equals(ParameterValueType.TriangularDistribution.ToString()))
                {
                    var itemReturn = new TriangularDistribution();
                    // Triangular takes three values in this order: Value1 is the mode, Value2 the
                    // minimum and Value3 the maximum.
                    itemReturn.Mode = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1);
                    itemReturn.MostLikelySpecified = true;
                    itemReturn.Minimum = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value2);
                    itemReturn.MinimumSpecified = true;
                    itemReturn.Maximum = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value3);
                    itemReturn.MaximumSpecified = true;
                    parafParameter = itemReturn;
                }
                else if (parameterValueItem.DataType.Equals(ParameterValueType.TruncatedNormalDistribution.ToString()))
                {
                    var itemReturn = new TruncatedNormalDistribution();
                    // Truncated normal uses all four fields: mean, standard deviation, minimum and
                    // maximum, in that order.
                    itemReturn.Mean = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1);
                    itemReturn.MeanSpecified = true;
                    itemReturn.StandardDeviation = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value2);
                    itemReturn.StandardDeviationSpecified = true;
                    itemReturn.Minimum = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value3);
                    itemReturn.MinimumSpecified = true;
                    itemReturn.Maximum = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value4);
                    itemReturn.MaximumSpecified = true;
                    parafParameter = itemReturn;
                }
            }
            else if (parameterValueItem.Value.EnumValue != null && parameterValueItem.DataType.Equals(ParameterValueType.EnumeratedParameter.ToString()))
            {
                EnumParameter itemReturn = new EnumParameter();
                itemReturn.Items = new List<ParameterValue>();
                
                // Each enumeration entry is wrapped in a temporary ParameterValueItem that carries
                // only its simple value, with the list's ItemsType as its DataType. It is then
                // converted by a recursive call, so entries follow the simple-value rules above.
                foreach (ParamValue item in parameterValueItem.Value.EnumValue.Items)
                {
                    ParameterValueItem row = new ParameterValueItem();
                    row.Value = new ParamValue();
                    row.Value.SimpleValue = item.SimpleValue;
                    row.DataType = parameterValueItem.Value.EnumValue.ItemsType;
                    // Entries whose simple text is empty, or whose ItemsType is not a simple type,
                    // come back null and are skipped. For example, items "a", "", "b" with
                    // ItemsType StringParameter produce two StringParameter entries.
                    ParameterValue paf = CreatePafParameter(row);
                    if (paf != null)
                        itemReturn.Items.Add(paf);
                }

                // An enumeration with no usable entries is returned as null rather than as an
                // empty list, so the entry counts as having no value.
                if (itemReturn.Items.Count == 0)
                {
                    itemReturn = null;
                }

                parafParameter = itemReturn;
            }

            return parafParameter;
        }

        /// <summary>
        /// Converts a valid string to a Double value
        /// </summary>
        /// <param name="value">String containing the double value</param>
        /// <returns>Value of double type</returns>
        private double ConvertValueToDouble(string value)
        {
            double result;
            // The TryParse result is ignored. On failure, or for null input, result is 0, so
            // callers cannot tell "0" from invalid text.
            double.TryParse(value, out result);

            return result;
        }

        /// <summary>
        /// Converts a valid string to a int64
        /// </summary>
        /// <param name="value">String containing the int64 value</param>
        /// <returns>Value of int64 type</returns>
        private long ConvertValueToInt64(string value)
        {
            long result;
            // Overflowing text, such as "9223372036854775808", makes TryParse fail and yields 0,
            // as do decimals and empty strings.
            long.TryParse(value, out result);

            return result;
        }        
        #endregion
        #endregion
    }
}
