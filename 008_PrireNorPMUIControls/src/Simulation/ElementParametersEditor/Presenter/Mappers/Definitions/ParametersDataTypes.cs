/*
 * Builds, for one kind of BPSim element parameter, the ordered list of groups and value-type
 * choices an editor can offer, with display names and descriptions.
 * GetParameterGroupByTypeDefinition picks a set of ParameterValueType flags for each parameter
 * kind and passes each set to a group builder. The builder creates an empty group through
 * CreateGroup, tests the flags one at a time and appends a ParameterItem for each flag that is
 * set. Each item takes its name from ElementParameterTexts and its description from
 * GetParameterItemDescription. All members are static, and each call builds a new list, so calls
 * share no state.
 */
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions;
using PrireNor.PM.Resources.Simulation;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20.Attributes;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter.Mappers.Definitions
{
    public static class ParametersDataTypes
    {
        #region Attributes
        /// <summary>
        /// The group identifiers are constants because CreateGroup uses them as switch case labels.
        /// Each one is also stored as the GroupId of every group built from it.
        /// </summary>
        private const string constantsGroupId = "Constants";
        private const string distributionsContinuousGroupId = "ContinuousDistributions";
        private const string distributionsDiscreteGroupId = "DiscreteDistributions";
        private const string othersGroupId = "Others";
        #endregion

        /// <summary>
        /// Returns groups in a fixed order: constants first, then continuous distributions, then
        /// discrete distributions. Kinds that take no distributions get a single constants group or
        /// a single others group instead. A kind with no case below gets an empty list, not null.
        /// Example: Quantity gives three groups: a constants group holding only the Numeric item, a
        /// continuous group of ten items and a discrete group of two.
        /// </summary>
        internal static List<ParameterGroupTexts> GetParameterGroupByTypeDefinition(ElementParameterDefinitionType elementParameterDefinitionType)
        {
            List<ParameterGroupTexts> parameterGroups = new List<ParameterGroupTexts>();

            // Case labels stacked with no statements between them share one body, so every kind in
            // a stack gets exactly the same choices.
            switch (elementParameterDefinitionType)
            {
                case ElementParameterDefinitionType.Duration:
                case ElementParameterDefinitionType.Cost:                
                case ElementParameterDefinitionType.FixedCost:
                case ElementParameterDefinitionType.UnitCost:
                case ElementParameterDefinitionType.Processing:
                case ElementParameterDefinitionType.ProcessingTime:
                case ElementParameterDefinitionType.ProcessingAndQueueTime:
                case ElementParameterDefinitionType.QueueTime:
                case ElementParameterDefinitionType.WaitTime:

                    // The flags are combined here, but the order of items in the group comes from
                    // the order of the tests in CreateConstantsItems. This group therefore always
                    // lists Duration, then Floating, then Numeric, whatever order the flags are
                    // written in.
                    CreateConstantsGroup(ParameterValueType.Duration | ParameterValueType.Floating | ParameterValueType.Numeric, parameterGroups);
                    // The continuous and discrete masks go to separate CreateDistributionsGroup
                    // calls because that method names the whole group by whether the mask contains
                    // Binomial or Poisson. Passing both in one call would label all twelve
                    // distributions as discrete.
                    CreateDistributionsGroup(GetContinueDistributionsParameterValueType(), parameterGroups);
                    CreateDistributionsGroup(GetDiscreteDistributionsParameterValueType(), parameterGroups);

                    break;

                case ElementParameterDefinitionType.Quantity:
                case ElementParameterDefinitionType.TriggerCount:
                case ElementParameterDefinitionType.ResultSetLimit:

                    CreateConstantsGroup(ParameterValueType.Numeric, parameterGroups);
                    CreateDistributionsGroup(GetContinueDistributionsParameterValueType(), parameterGroups);
                    CreateDistributionsGroup(GetDiscreteDistributionsParameterValueType(), parameterGroups);

                    break;

                // Allows only a numeric constant, with no distribution groups.
                case ElementParameterDefinitionType.SelectionExpression:

                    CreateConstantsGroup(ParameterValueType.Numeric, parameterGroups);

                    break;

                // Priorities accept Floating and Numeric constants, but not Duration, plus both
                // distribution groups.
                case ElementParameterDefinitionType.AssignmentPriority:
                case ElementParameterDefinitionType.Priority:

                    CreateConstantsGroup(ParameterValueType.Floating | ParameterValueType.Numeric, parameterGroups);
                    CreateDistributionsGroup(GetContinueDistributionsParameterValueType(), parameterGroups);
                    CreateDistributionsGroup(GetDiscreteDistributionsParameterValueType(), parameterGroups);

                    break;

                // Probabilities get a single constants group that holds only the Floating item.
                case ElementParameterDefinitionType.DestinationProbability:
                case ElementParameterDefinitionType.Probability:

                    CreateConstantsGroup(ParameterValueType.Floating, parameterGroups);

                    break;

                // These kinds accept only a Boolean constant.
                case ElementParameterDefinitionType.ConditionProbability:
                case ElementParameterDefinitionType.Condition:
                case ElementParameterDefinitionType.Interruptible:
                case ElementParameterDefinitionType.Availability:

                    CreateConstantsGroup(ParameterValueType.Boolean, parameterGroups);

                    break;

                // This is the only kind that produces an Others group, and its one item is
                // Expression.
                case ElementParameterDefinitionType.FlowCondition:
                    CreateOthersGroup(ParameterValueType.Expression, parameterGroups);

                    break;

                // A String constant is the only choice for this kind.
                case ElementParameterDefinitionType.InterTriggerTimer:

                    CreateConstantsGroup(ParameterValueType.String, parameterGroups);

                    break;

            }
            return parameterGroups;
        }

        /// <summary>
        /// Each flag test adds at most one item. A mask with none of these five flags leaves Items
        /// empty, and the caller still adds the group.
        /// </summary>
        private static void CreateConstantsItems(ParameterValueType parameterValueType, ParameterGroupTexts constantsGroup)
        {
            if (parameterValueType.HasFlag(ParameterValueType.Duration))
            {
                constantsGroup.Items.Add(CreateParameterItem(ElementParameterTexts.Duration_Text, ParameterValueType.Duration));
            }

            if (parameterValueType.HasFlag(ParameterValueType.Floating))
            {
                constantsGroup.Items.Add(CreateParameterItem(ElementParameterTexts.Floating_Text, ParameterValueType.Floating));
            }

            if (parameterValueType.HasFlag(ParameterValueType.Numeric))
            {
                constantsGroup.Items.Add(CreateParameterItem(ElementParameterTexts.Numeric_Text, ParameterValueType.Numeric));
            }

            if (parameterValueType.HasFlag(ParameterValueType.Boolean))
            {
                constantsGroup.Items.Add(CreateParameterItem(ElementParameterTexts.Boolean_Text, ParameterValueType.Boolean));
            }
            if (parameterValueType.HasFlag(ParameterValueType.String))
            {
                constantsGroup.Items.Add(CreateParameterItem(ElementParameterTexts.String_Text, ParameterValueType.String));
            }
        }
        /// <summary>
        /// The group is filled before it is appended to the list, and it is appended even if it has
        /// no items.
        /// </summary>
        private static void CreateConstantsGroup(ParameterValueType parameterValueType, List<ParameterGroupTexts> parameterGroups)
        {
            ParameterGroupTexts constantsGroup = CreateGroup(constantsGroupId);
            CreateConstantsItems(parameterValueType, constantsGroup);
            parameterGroups.Add(constantsGroup);

        }

        /// <summary>
        /// Tests ten continuous and two discrete distribution flags, and the order of items in the
        /// group follows the order of these tests. For example, Normal comes before LogNormal even
        /// though the continuous mask lists LogNormal first.
        /// </summary>
        private static void CreateDistributionsItems(ParameterValueType parameterValueType, ParameterGroupTexts distributionsGroup)
        {
            if (parameterValueType.HasFlag(ParameterValueType.Normal))
            {
                distributionsGroup.Items.Add(CreateParameterItem(ElementParameterTexts.NormalDistribution_Text, ParameterValueType.Normal));
            }

            if (parameterValueType.HasFlag(ParameterValueType.TruncatedNormal))
            {
                distributionsGroup.Items.Add(CreateParameterItem(ElementParameterTexts.TruncatedNormalDistribution_Text, ParameterValueType.TruncatedNormal));
            }

            if (parameterValueType.HasFlag(ParameterValueType.Triangular))
            {
                distributionsGroup.Items.Add(CreateParameterItem(ElementParameterTexts.TriangularDistribution_Text, ParameterValueType.Triangular));
            }

            if (parameterValueType.HasFlag(ParameterValueType.Uniform))
            {
                distributionsGroup.Items.Add(CreateParameterItem(ElementParameterTexts.UniformDistribution_Text, ParameterValueType.Uniform));
            }

            if (parameterValueType.HasFlag(ParameterValueType.LogNormal))

            {
                distributionsGroup.Items.Add(CreateParameterItem(ElementParameterTexts.LogNormalDistribution_Text, ParameterValueType.LogNormal));
            }

            if (parameterValueType.HasFlag(ParameterValueType.Beta))
            {
                distributionsGroup.Items.Add(CreateParameterItem(ElementParameterTexts.BetaDistribution_Text, ParameterValueType.Beta));
            }

            if (parameterValueType.HasFlag(ParameterValueType.NegativeExponential))
            {
                distributionsGroup.Items.Add(CreateParameterItem(ElementParameterTexts.NegativeExponentialDistribution_Text, ParameterValueType.NegativeExponential));
            }

            if (parameterValueType.HasFlag(ParameterValueType.Gamma))
            {
                distributionsGroup.Items.Add(CreateParameterItem(ElementParameterTexts.GammaDistribution_Text, ParameterValueType.Gamma));
            }

            if (parameterValueType.HasFlag(ParameterValueType.Erlang))
            {
                distributionsGroup.Items.Add(CreateParameterItem(ElementParameterTexts.ErlangDistribution_Text, ParameterValueType.Erlang));
            }

            if (parameterValueType.HasFlag(ParameterValueType.Weibull))
            {
                distributionsGroup.Items.Add(CreateParameterItem(ElementParameterTexts.WeibullDistribution_Text, ParameterValueType.Weibull));
            }

            if (parameterValueType.HasFlag(ParameterValueType.Binomial))
            {
                distributionsGroup.Items.Add(CreateParameterItem(ElementParameterTexts.BinomialDistribution_Text, ParameterValueType.Binomial));
            }

            if (parameterValueType.HasFlag(ParameterValueType.Poisson))

            {
                distributionsGroup.Items.Add(CreateParameterItem(ElementParameterTexts.PoissonDistribution_Text, ParameterValueType.Poisson));
            }
        }
        private static void CreateDistributionsGroup(ParameterValueType parameterValueType, List<ParameterGroupTexts> parameterGroups)
        {
            string groupId = string.Empty;
            // HasFlag is true when every bit of its argument is set in the mask, so a mask
            // containing either discrete distribution gets the discrete id. Every other mask,
            // including one with only continuous flags, gets the continuous id. Example: the mask
            // from GetDiscreteDistributionsParameterValueType contains Binomial, so its group gets
            // the DiscreteDistributions id.
            if (parameterValueType.HasFlag(ParameterValueType.Binomial) || parameterValueType.HasFlag(ParameterValueType.Poisson))
                groupId = distributionsDiscreteGroupId;
            else
                groupId = distributionsContinuousGroupId;

            ParameterGroupTexts ditributionGroup = CreateGroup(groupId);
            CreateDistributionsItems(parameterValueType, ditributionGroup);
            parameterGroups.Add(ditributionGroup);

        }

        private static void CreateOthersItems(ParameterValueType parameterValueType, ParameterGroupTexts othersGroup)
        {
            if (parameterValueType.HasFlag(ParameterValueType.Expression))
            {
                othersGroup.Items.Add(CreateParameterItem(ElementParameterTexts.Expression_Text, ParameterValueType.Expression));
            }
        }

        private static void CreateOthersGroup(ParameterValueType parameterValueType, List<ParameterGroupTexts> parameterGroups)
        {
            ParameterGroupTexts othersGroup = CreateGroup(othersGroupId);
            CreateOthersItems(parameterValueType, othersGroup);
            parameterGroups.Add(othersGroup);

        }
        /// <summary>
        /// Items starts as an empty list so the item builders can add to it directly.
        /// </summary>
        private static ParameterGroupTexts CreateGroup(string id)
        {

            ParameterGroupTexts parameterGroup = new ParameterGroupTexts 
            {
                GroupId = id,
                Items = new List<ParameterItem>()
            };

            // The default label shares the constants branch, so an unknown id still gets the
            // constants text as its GroupName while keeping its own GroupId.
            switch (id)
            {
                case constantsGroupId:
                default:
                    parameterGroup.GroupName = ElementParameterTexts.Constants_Text;
                    break;
                case distributionsContinuousGroupId:
                    parameterGroup.GroupName = ElementParameterTexts.ContinuousDistributions;
                    break;
                case distributionsDiscreteGroupId:
                    parameterGroup.GroupName = ElementParameterTexts.DiscreteDistributions;
                    break;
                case othersGroupId:
                    parameterGroup.GroupName = ElementParameterTexts.Others_Text;
                    break;
            }

            return parameterGroup;
        }

        /// <summary>
        /// Type holds the enum member's name from ToString, for example "Floating" for
        /// ParameterValueType.Floating. Callers pass a single flag each time, so Type holds one
        /// member's name.
        /// </summary>
        private static ParameterItem CreateParameterItem(string name, ParameterValueType parameterValueType)
        {
            ParameterItem parameterItem = 
                new ParameterItem
                {
                    Name = name,
                    Type = parameterValueType.ToString(),
                    Description = GetParameterItemDescription(parameterValueType)
                };

            return parameterItem;
        }

        /// <summary>
        /// The mask of the two discrete distributions. CreateDistributionsGroup checks for these
        /// two flags to choose the discrete group id.
        /// </summary>
        private static ParameterValueType GetDiscreteDistributionsParameterValueType()
        {
            return ParameterValueType.Binomial | ParameterValueType.Poisson;
        }

        /// <summary>
        /// The mask of the ten continuous distributions. It must not include Binomial or Poisson,
        /// or CreateDistributionsGroup would label its group as discrete.
        /// </summary>
        private static ParameterValueType GetContinueDistributionsParameterValueType()
        {
            return ParameterValueType.LogNormal | ParameterValueType.Normal | ParameterValueType.TruncatedNormal |
                   ParameterValueType.Triangular | ParameterValueType.Uniform | ParameterValueType.Beta |
                   ParameterValueType.Gamma | ParameterValueType.Erlang | ParameterValueType.NegativeExponential |
                   ParameterValueType.Weibull;
        }

        /// <summary>
        /// Matches on the exact value, so it gives a description for a single flag. A value with no
        /// case, such as a combination of flags, falls to the default branch and returns the enum's
        /// ToString text instead of a description.
        /// </summary>
        private static string GetParameterItemDescription(ParameterValueType parameterValueType)
        {
            switch (parameterValueType)
            {
                case ParameterValueType.Numeric:
                    return ElementParameterTexts.Numeric_Description;

                case  ParameterValueType.String:
                    return ElementParameterTexts.String_Description;

                case  ParameterValueType.Boolean:
                    return ElementParameterTexts.Boolean_Description;

                case  ParameterValueType.DateTime:
                    return ElementParameterTexts.DateTime_Description;

                case ParameterValueType.Duration:
                    return ElementParameterTexts.Duration_Description;

                case  ParameterValueType.Floating:
                    return ElementParameterTexts.Floating_Description;

                case ParameterValueType.Normal:
                    return ElementParameterTexts.NormalDistribution_Description;

                case  ParameterValueType.TruncatedNormal:
                    return ElementParameterTexts.TruncatedNormalDistribution_Description;

                case  ParameterValueType.Triangular:
                    return ElementParameterTexts.TriangularDistribution_Description;

                case  ParameterValueType.Uniform:
                    return ElementParameterTexts.UniformDistribution_Description;

                case  ParameterValueType.User:
                    return ElementParameterTexts.UserDistribution_Description;

                case  ParameterValueType.LogNormal:
                    return ElementParameterTexts.LogNormalDistribution_Description;

                case  ParameterValueType.Beta:
                    return ElementParameterTexts.BetaDistribution_Description;

                case  ParameterValueType.NegativeExponential:
                    return ElementParameterTexts.NegativeExponentialDistribution_Description;

                case  ParameterValueType.Gamma:
                    return ElementParameterTexts.GammaDistribution_Description;

                case  ParameterValueType.Erlang:
                    return ElementParameterTexts.ErlangDistribution_Description;

                case  ParameterValueType.Weibull:
                    return ElementParameterTexts.WeibullDistribution_Description;

                case  ParameterValueType.Binomial:
                    return ElementParameterTexts.BinomialDistribution_Description;

                case  ParameterValueType.Poisson:
                    return ElementParameterTexts.PoissonDistribution_Description;

                case  ParameterValueType.Enum:
                    return ElementParameterTexts.Enum_Description;

                case  ParameterValueType.Expression:
                    return ElementParameterTexts.Expression_Description;
                    
                default:
                    return parameterValueType.ToString();

            }

        }
    }
}
