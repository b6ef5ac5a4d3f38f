/*
 * Builds the ParameterDefinition that the element parameters editor shows for one
 * ElementParameterDefinitionType. GetParameterDefinition fills each property from a private switch
 * keyed on that type: default value type, description, expected result types, expression
 * definition and help text. It also uses the injected time-unit service for the display name and
 * ParametersDataTypes for the valid data types. The lookups treat unknown types differently: the
 * default-type lookup throws Exception, the description lookup throws ArgumentException, and the
 * result-type and help-text lookups fall back to an empty list or an empty string. Apart from the
 * injected service the mapper holds no state, so each call depends only on its arguments.
 */
#region Using References

using System;
using System.Collections.Generic;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.UI.Controls.Simulation.CommonServices;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.BPMN20;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.Resources.Simulation;
using Prirenor.Injection.Attributes;
using PrireNor.PM.BusinessEntities.BPMN20.Attributes;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

#endregion

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter.Mappers.Definitions
{
    /// <summary>
    /// Sets the proper parameters definitions for the BPSim data model;
    /// e.g. parameters properties.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.SingleInstance)]
    internal class ParameterDefinitionMapper : IParameterDefinitionMapper
    {
        /// <summary>
        /// Set only in the constructor and never reassigned; it is the mapper's only state, so
        /// repeated calls to GetParameterDefinition cannot affect each other through this instance.
        /// </summary>
        ITimeUnitService _timeUnitService;

        /// <summary>
        /// Receives the time-unit service through constructor injection and stores it as given; it
        /// is first used when GetParameterDefinition asks for a display name.
        /// </summary>
        public ParameterDefinitionMapper(ITimeUnitService timeUnitService)
        {
            _timeUnitService = timeUnitService;
        }

        /// <summary>
        /// Returns the parameter definition for the defined type.
        /// </summary>
        /// <param name="paramDefType">Parameter definition type.</param>
        /// <param name="resources">Process resources.</param>
        /// <param name="activeScenario">Active scenario.</param>
        /// <returns>The element paramater definition.</returns>
        public ParameterDefinition GetParameterDefinition(
            ElementParameterDefinitionType paramDefType,
            ElementCollection<Resource> resources,
            Scenario activeScenario)
        {
            // A new definition is built on every call, so callers own the returned object and may
            // change it without affecting later results.
            ParameterDefinition paramDef = new ParameterDefinition();

            // The internal name is the enum member's name, e.g.
            // ElementParameterDefinitionType.QueueTime gives "QueueTime".
            paramDef.ParameterInternalName = paramDefType.ToString();
            // Arguments are evaluated left to right, so for a type that GetDefaultType does not
            // handle, the Exception is thrown here before activeScenario is dereferenced. For a
            // handled type, activeScenario and its ScenarioParameters must be non-null, because
            // the base time unit is read for every type, not just durations.
            paramDef.DisplayName = _timeUnitService.GetDisplayName(paramDefType, GetDefaultType(paramDefType), activeScenario.ScenarioParameters.BaseTimeUnit);
            // For every type that reaches this line the description is null, because
            // GetDefaultType on the line above has already rejected the types that GetDescription
            // would reject.
            paramDef.Description = GetDescription(paramDefType);
            // Stored as the enum name string, e.g. ProcessingTime maps to
            // ParameterValueType.Duration and becomes "Duration"; InterTriggerTimer becomes
            // "Integer".
            paramDef.DefaultDataType = GetDefaultType(paramDefType).ToString();
            // The allowed data types come from the shared ParametersDataTypes lookup, not from a
            // switch in this class.
            paramDef.ValidDataTypes = ParametersDataTypes.GetParameterGroupByTypeDefinition(paramDefType);
            // Never null: types without expected results get an empty list.
            paramDef.ValidResultTypes = GetValidResultTypes(paramDefType);
            // Only Selection gets an expression definition, and only then is resources read; for
            // every other type this is null and resources is not touched.
            paramDef.ExpressionDefinition = GetExpressionDefinition(paramDefType, resources);
            // A literal English label, not one taken from the resource text classes used for the
            // other captions.
            paramDef.AllResultTypesText = "Select all";
            // Falls back to an empty string for a type without a help text entry instead of
            // throwing.
            paramDef.HelpText = GetHelpText(paramDefType);

            return paramDef;
        }
        
        /// <summary>
        /// Builds the expression editor's vocabulary: two resource functions, the process resources
        /// and a quantity. It is built only for Selection and returns null for every other type.
        /// </summary>
        private ExpressionDefinition GetExpressionDefinition(ElementParameterDefinitionType paramDefType, ElementCollection<Resource> resources)
        {
            switch (paramDefType)
            {
                case ElementParameterDefinitionType.Selection:
                {
                    // The functions list is filled in a fixed order, getResource first and
                    // orResource second, so any view that lists them shows the AND option before
                    // the OR option.
                    FunctionsDefinition funcDef = new FunctionsDefinition();
                    Function function;

                    // Type holds the function name as a string; DisplayText is the localized
                    // caption that the user sees.
                    function = new Function()
                    {
                        DisplayText = ElementParameterTexts.ANDFunction_Text,
                        Type = "getResource"
                    };
                    funcDef.Functions.Add(function);

                    function = new Function()
                    {
                        DisplayText = ElementParameterTexts.ORFunction_Text,
                        Type = "orResource"
                    };
                    funcDef.Functions.Add(function);

                    // Each process resource is copied into a ResourceDefinition with its BpmnId
                    // and its DisplayName as Name, so the editor works with these lightweight
                    // copies rather than the Resource entities. An empty collection gives an empty
                    // resource list, while a null collection throws here.
                    ResourcesDefinition resDef = new ResourcesDefinition() 
                    { 
                        Resources = resources.ConvertAll<ResourceDefinition>(r => new ResourceDefinition { BpmnId = r.BpmnId, Name = r.DisplayName}) 
                    };

                    // Only the caption is set on the quantity definition; no other members are
                    // set.
                    Quantity quantityDef = new Quantity()
                    {
                        DisplayName = ElementParameterTexts.Quantity_Text
                    };

                    return new ExpressionDefinition()
                    {
                        FunctionsDefinition = funcDef,
                        ResourcesDefinition = resDef,
                        QuantitiesDefinition = quantityDef
                    };
                }
                // Every non-Selection type ends up here, which is why GetParameterDefinition can
                // leave ExpressionDefinition null.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Maps each parameter kind to the value type the editor preselects. The seven time kinds
        /// map to Duration; InterTriggerTimer, TriggerCount, Availability and Quantity map to
        /// Integer; Priority, UnitCost, FixedCost and Probability map to Double; Interruptible and
        /// Condition map to Boolean; Selection maps to Expression; and Role maps to Role. A new
        /// enum member must be added here, or every GetParameterDefinition call for it throws.
        /// </summary>
        private ParameterValueType GetDefaultType(ElementParameterDefinitionType paramDefType)
        {
            switch (paramDefType)
            {
                case ElementParameterDefinitionType.TransferTime:
                    return ParameterValueType.Duration;
                case ElementParameterDefinitionType.ProcessingTime:
                    return ParameterValueType.Duration;
                case ElementParameterDefinitionType.QueueTime:
                    return ParameterValueType.Duration;
                case ElementParameterDefinitionType.ReworkTime:
                    return ParameterValueType.Duration;
                case ElementParameterDefinitionType.SetUpTime:
                    return ParameterValueType.Duration;
                case ElementParameterDefinitionType.WaitTime:
                    return ParameterValueType.Duration;
                case ElementParameterDefinitionType.ValidationTime:
                    return ParameterValueType.Duration;
                case ElementParameterDefinitionType.InterTriggerTimer:
                    return ParameterValueType.Integer;
                case ElementParameterDefinitionType.Priority:
                    return ParameterValueType.Double;
                case ElementParameterDefinitionType.UnitCost:
                    return ParameterValueType.Double;
                case ElementParameterDefinitionType.FixedCost:
                    return ParameterValueType.Double;
                case ElementParameterDefinitionType.Probability:
                    return ParameterValueType.Double;
                case ElementParameterDefinitionType.TriggerCount:
                    return ParameterValueType.Integer;
                case ElementParameterDefinitionType.Interruptible:
                    return ParameterValueType.Boolean;
                case ElementParameterDefinitionType.Condition:
                    return ParameterValueType.Boolean;
                case ElementParameterDefinitionType.Availability:
                    return ParameterValueType.Integer;
                case ElementParameterDefinitionType.Quantity:
                    return ParameterValueType.Integer;
                case ElementParameterDefinitionType.Selection:
                    return ParameterValueType.Expression;
                case ElementParameterDefinitionType.Role:
                    return ParameterValueType.Role;
                default:
                    // A plain Exception, not ArgumentException, so callers that catch only
                    // ArgumentException will not catch this failure.
                    throw new Exception("Invalid element parameter definition type: " + paramDefType.ToString());
            }
        }

        /// <summary>
        /// Returns null for each listed type, so ParameterDefinition.Description is null for all of
        /// them. Unlike the help-text lookup, an unlisted type throws ArgumentException instead of
        /// falling back to a default.
        /// </summary>
        private string GetDescription(ElementParameterDefinitionType paramDefType)
        {
            switch (paramDefType)
            {
                case ElementParameterDefinitionType.TransferTime:
                    return null;
                case ElementParameterDefinitionType.ProcessingTime:
                    return null;
                case ElementParameterDefinitionType.QueueTime:
                    return null;
                case ElementParameterDefinitionType.ReworkTime:
                    return null;
                case ElementParameterDefinitionType.SetUpTime:
                    return null;
                case ElementParameterDefinitionType.WaitTime:
                    return null;
                case ElementParameterDefinitionType.ValidationTime:
                    return null;
                case ElementParameterDefinitionType.InterTriggerTimer:
                    return null;
                case ElementParameterDefinitionType.Priority:
                    return null;
                case ElementParameterDefinitionType.UnitCost:
                    return null;
                case ElementParameterDefinitionType.FixedCost:
                    return null;
                case ElementParameterDefinitionType.Probability:
                    return null;
                case ElementParameterDefinitionType.TriggerCount:
                    return null;
                case ElementParameterDefinitionType.Interruptible:
                    return null;
                case ElementParameterDefinitionType.Condition:
                    return null;
                case ElementParameterDefinitionType.Availability:
                    return null;
                case ElementParameterDefinitionType.Quantity:
                    return null;
                case ElementParameterDefinitionType.Selection:
                    return null;
                case ElementParameterDefinitionType.Role:
                    return null;
                default:
                    // Not reached from GetParameterDefinition, because GetDefaultType has already
                    // thrown for any type missing from its own switch, and both switches list the
                    // same nineteen members.
                    throw new ArgumentException("Invalid element parameters type: " + paramDefType.ToString());
            }
        }

        private List<ParameterValueType> GetDistributionsValueType()
        {
            List<ParameterValueType> list = new List<ParameterValueType>();
            list.Add(ParameterValueType.NormalDistribution);
            list.Add(ParameterValueType.UniformDistribution);
            list.Add(ParameterValueType.TriangularDistribution);
            list.Add(ParameterValueType.WeibullDistribution);
            list.Add(ParameterValueType.BetaDistribution);
            list.Add(ParameterValueType.ExponentialDistribution);
            list.Add(ParameterValueType.GammaDistribution);
            list.Add(ParameterValueType.PoissonDistribution);
            list.Add(ParameterValueType.LogNormalDistribution);
            list.Add(ParameterValueType.ErlangDistribution);
            list.Add(ParameterValueType.LogNormal2Distribution);
            list.Add(ParameterValueType.RandomDistribution);
            list.Add(ParameterValueType.UserDistribution);
            return list;
        }

        private List<string> GetValidDataTypes(ElementParameterDefinitionType paramDefType)
        {
            List<ParameterValueType> selectedTypes = null;

            switch (paramDefType)
            {
                case ElementParameterDefinitionType.TransferTime:
                case ElementParameterDefinitionType.QueueTime:
                case ElementParameterDefinitionType.WaitTime:
                case ElementParameterDefinitionType.SetUpTime:
                case ElementParameterDefinitionType.ProcessingTime:
                case ElementParameterDefinitionType.ValidationTime:
                case ElementParameterDefinitionType.ReworkTime:
                case ElementParameterDefinitionType.InterTriggerTimer:
                {
                    selectedTypes = new List<ParameterValueType>()
                                                    {
                                                        ParameterValueType.Duration,
                                                        ParameterValueType.Double,
                                                        ParameterValueType.Integer
                                                    };
                    selectedTypes.AddRange(GetDistributionsValueType());
                    selectedTypes.Add(ParameterValueType.Expression);
                    break;
                }
                case ElementParameterDefinitionType.Selection:
                case ElementParameterDefinitionType.TriggerCount:
                case ElementParameterDefinitionType.FixedCost:
                case ElementParameterDefinitionType.UnitCost:
                case ElementParameterDefinitionType.Quantity:
                {
                    selectedTypes = new List<ParameterValueType>()
                                                    {
                                                        ParameterValueType.Double,
                                                        ParameterValueType.Integer
                                                    };

                    if (paramDefType == ElementParameterDefinitionType.Selection)
                    {
                        selectedTypes.Insert(0, ParameterValueType.Constant);
                    }
                
                    selectedTypes.AddRange(GetDistributionsValueType());
                    selectedTypes.Add(ParameterValueType.Expression);                    
                    break;
                }
                case ElementParameterDefinitionType.Probability:
                case ElementParameterDefinitionType.Priority:
                {
                    selectedTypes = new List<ParameterValueType>()
                                                    {
                                                        ParameterValueType.Double,
                                                        ParameterValueType.Integer
                                                    };
                    selectedTypes.AddRange(GetDistributionsValueType());
                    selectedTypes.Add(ParameterValueType.Expression);                    
                    break;
                }
                case ElementParameterDefinitionType.Condition:
                case ElementParameterDefinitionType.Interruptible:
                case ElementParameterDefinitionType.Availability:
                {
                    selectedTypes = new List<ParameterValueType>()
                                                    {
                                                        ParameterValueType.Boolean,
                                                        ParameterValueType.Expression
                                                    };
                    break;
                }
                case ElementParameterDefinitionType.Role:
                {
                    selectedTypes = new List<ParameterValueType>()
                                                    {
                                                        ParameterValueType.Constant,
                                                        ParameterValueType.Expression
                                                    };
                    break;
                }
                default:
                    throw new Exception("Invalid element parameter definition type: " + paramDefType.ToString());
            }

            return selectedTypes.ConvertAll(v => v.ToString());
        }

        /// <summary>
        /// Lists the statistics the user can request for a parameter. Each entry is built by
        /// CreateExpectedResultDefinition, and the order in which the entries are added is the
        /// order returned.
        /// </summary>
        private List<ExpectedResultDefinition> GetValidResultTypes(ElementParameterDefinitionType paramDefType)
        {
            List<ExpectedResultDefinition> result = new List<ExpectedResultDefinition>();

            switch (paramDefType)
            {
                case ElementParameterDefinitionType.TransferTime:
                case ElementParameterDefinitionType.QueueTime:
                case ElementParameterDefinitionType.WaitTime:
                case ElementParameterDefinitionType.SetUpTime:
                case ElementParameterDefinitionType.ProcessingTime:
                case ElementParameterDefinitionType.ValidationTime:
                case ElementParameterDefinitionType.ReworkTime:
                {
                    // The seven time kinds share five results in this order: Minimum, Maximum,
                    // Mean, Count, Sum.
                    result.Add(this.CreateExpectedResultDefinition(ResultType.Minimum));
                    result.Add(this.CreateExpectedResultDefinition(ResultType.Maximum));
                    result.Add(this.CreateExpectedResultDefinition(ResultType.Mean));
                    result.Add(this.CreateExpectedResultDefinition(ResultType.Count));
                    result.Add(this.CreateExpectedResultDefinition(ResultType.Sum));
                    break;
                }
                // InterTriggerTimer gets the same results as the time kinds except Count, leaving
                // four entries.
                case ElementParameterDefinitionType.InterTriggerTimer:
                {
                    result.Add(this.CreateExpectedResultDefinition(ResultType.Minimum));
                    result.Add(this.CreateExpectedResultDefinition(ResultType.Maximum));
                    result.Add(this.CreateExpectedResultDefinition(ResultType.Mean));
                    result.Add(this.CreateExpectedResultDefinition(ResultType.Sum));
                    break;
                }
                // A count parameter offers only the Count result.
                case ElementParameterDefinitionType.TriggerCount:
                {
                    result.Add(this.CreateExpectedResultDefinition(ResultType.Count));
                    break;
                }
                // Cost parameters offer only Sum, so a cost can be totalled but has no minimum,
                // maximum or mean.
                case ElementParameterDefinitionType.FixedCost:
                case ElementParameterDefinitionType.UnitCost:
                {
                    result.Add(this.CreateExpectedResultDefinition(ResultType.Sum));
                    break;
                }
                // Selection offers Minimum and Maximum only.
                case ElementParameterDefinitionType.Selection:
                {
                    result.Add(this.CreateExpectedResultDefinition(ResultType.Minimum));
                    result.Add(this.CreateExpectedResultDefinition(ResultType.Maximum));
                    break;
                }
                // Priority, Probability, Interruptible, Condition, Availability, Quantity and Role
                // land here, as do any unlisted types, and all of them get an empty list.
                default:
                {
                    // Don't have result type
                    break;
                }
            }

            // The list is newly created on every call and is never null, so callers can enumerate
            // it without a null check.
            return result;
        }

        /// <summary>
        /// Pairs a ResultType with its caption. Value is the enum name, e.g. ResultType.Mean gives
        /// Value "Mean" and DisplayName "Mean".
        /// </summary>
        private ExpectedResultDefinition CreateExpectedResultDefinition(ResultType resultType)
        {
            var expectedResultDefinition = new ExpectedResultDefinition();
            expectedResultDefinition.DisplayName = this.GetExpectedResultDefinitionDisplayName(resultType);
            // Value is set from the enum name regardless of the display-name lookup, so an
            // unlisted ResultType still gets a usable Value.
            expectedResultDefinition.Value = resultType.ToString();
            return expectedResultDefinition;
        }

        /// <summary>
        /// The captions are literal English strings that match the enum names, not localized
        /// resource texts. Any ResultType not listed gets an empty caption.
        /// </summary>
        private string GetExpectedResultDefinitionDisplayName(ResultType resultType)
        {
            switch (resultType)
            {
                case ResultType.Minimum:
                    return "Minimum";

                case ResultType.Maximum:
                    return "Maximum";

                case ResultType.Mean:
                    return "Mean";

                case ResultType.Count:
                    return "Count";

                case ResultType.Sum:
                    return "Sum";

                default:
                    // An empty string rather than an exception, so a new ResultType can be added
                    // to GetValidResultTypes without breaking, but it shows up with a blank
                    // caption.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Looks up each parameter kind's help text in the HelpTexts resource class, with one entry
        /// for each of the nineteen kinds handled by GetDefaultType.
        /// </summary>
        private string GetHelpText(ElementParameterDefinitionType paramDefType)
        {
            switch (paramDefType)
            {
                    case ElementParameterDefinitionType.Availability: return HelpTexts.Availability;
                    case ElementParameterDefinitionType.ProcessingTime: return HelpTexts.ProcessingTime;
                    case ElementParameterDefinitionType.TransferTime: return HelpTexts.TransferTime;
                    case ElementParameterDefinitionType.Probability: return HelpTexts.Probability;
                    case ElementParameterDefinitionType.Condition: return HelpTexts.Condition;
                    case ElementParameterDefinitionType.QueueTime: return HelpTexts.QueueTime;
                    case ElementParameterDefinitionType.TriggerCount: return HelpTexts.TriggerCount;
                    case ElementParameterDefinitionType.Quantity: return HelpTexts.Quantity;
                    case ElementParameterDefinitionType.ReworkTime: return HelpTexts.ReworkTime;
                    case ElementParameterDefinitionType.WaitTime: return HelpTexts.WaitTime;
                    case ElementParameterDefinitionType.Selection: return HelpTexts.Selection;
                    case ElementParameterDefinitionType.Interruptible: return HelpTexts.Interruptible;
                    case ElementParameterDefinitionType.UnitCost: return HelpTexts.UnitCost;
                    case ElementParameterDefinitionType.InterTriggerTimer: return HelpTexts.InterTriggerTimer;
                    case ElementParameterDefinitionType.FixedCost: return HelpTexts.FixedCost;
                    case ElementParameterDefinitionType.Priority: return HelpTexts.Priority;
                    case ElementParameterDefinitionType.Role: return HelpTexts.Role;
                    case ElementParameterDefinitionType.SetUpTime: return HelpTexts.SetUpTime;
                    case ElementParameterDefinitionType.ValidationTime: return HelpTexts.ValidationTime;
                    // Unlike GetDefaultType and GetDescription, an unknown type does not throw
                    // here; the editor simply gets an empty help text.
                    default:
                        return String.Empty;
            }
        }

    }
}
