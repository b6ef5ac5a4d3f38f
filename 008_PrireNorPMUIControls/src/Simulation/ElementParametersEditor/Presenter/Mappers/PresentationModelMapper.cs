/*
 * Builds the presentation models for the element parameters editor and hands the reverse
 * conversion to another mapper. GetDefinitionsPresentationModel turns a property-group filter, the
 * resources and the active scenario into group definitions, taken in the fixed order Time,
 * Control, Cost, Priority, Property and Resource. It then attaches a freshly built set of
 * localized template texts. GetValuesPresentationModel needs that definitions model: it finds each
 * group by name and asks the values mapper to fill values for the parameters listed there.
 * ToBusinessModel passes both models to the update mapper, and no state other than the injected
 * dependencies is kept between calls.
 */
using SimulationLevel = Prirenor.PM.BusinessEntities.Simulation.BPSim.SimulationLevel;
using PrireNor.PM.BusinessEntities.BPMN20.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.Resources.Simulation;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter.Mappers.Definitions;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter.Mappers.Values;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.BusinessLogic.BusinessModel;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter.Mappers
{
    /// <summary>
    /// The fields are written only in the constructor and only read afterwards, so one shared
    /// instance carries no data from one call to the next.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class PresentationModelMapper : IPresentationModelMapper
    {
        #region Members

        /// <summary>
        /// These are fixed, non-localized identifiers for the three parameter-type groups built by
        /// GetConstantsTexts, GetDistributionTexts and GetOthersTexts. The matching GroupName
        /// values come from resources, so these ids stay the same whatever the UI language.
        /// </summary>
        private const string constantsGroupId = "Constants";
        private const string distributionsGroupId = "Distributions";
        private const string othersGroupId = "Others";

        /// <summary>
        /// Builds one ParameterDefinition for each filtered property type; it is used only by
        /// GetParametersGroupDefinitions.
        /// </summary>
        private IParameterDefinitionMapper _parameterDefinitionMapper;
        /// <summary>
        /// Fills the values of each group in GetParametersGroupValues, with one method per group
        /// type except Property.
        /// </summary>
        private IParameterValuesMapper _parameterValuesMapper;
        /// <summary>
        /// Its Value is read only in ToBusinessModel, so building definitions or values never
        /// touches the update mapper.
        /// </summary>
        private LazyObject<IUpdatePresentationModelMapper> _updatePresentationModelMapper;
        /// <summary>
        /// Read on each call of GetDefinitionsPresentationModel, so a change of simulation level
        /// shows up the next time definitions are built.
        /// </summary>
        private ISimulationPreferences _simulationPreferences;

        #endregion

        #region Constructors

        /// <summary>
        /// The four dependencies are stored as given, with no null checks; a null one fails only
        /// when a method that uses it runs.
        /// </summary>
        public PresentationModelMapper(
            IParameterDefinitionMapper parameterDefinitionMapper,
            IParameterValuesMapper parameterValuesMapper,
            LazyObject<IUpdatePresentationModelMapper> updatePresentationModelMapper,
            ISimulationPreferences simulationPreferences)
        {
            _parameterDefinitionMapper = parameterDefinitionMapper;
            _parameterValuesMapper = parameterValuesMapper;
            _updatePresentationModelMapper = updatePresentationModelMapper;
            _simulationPreferences = simulationPreferences;
        }

        #endregion

        #region Interface implementation

        /// <summary>
        /// filteredParameters decides which groups and which parameters appear, while resources and
        /// activeScenario are passed unchanged to the definition mapper for every parameter. A null
        /// filteredParameters or FilteredGroups throws at the first group lookup, before anything
        /// is returned.
        /// </summary>
        public ElementParametersDefinition GetDefinitionsPresentationModel(BpmnElementPropertyGroupsFilter filteredParameters, 
                                                                           ElementCollection<Resource> resources, 
                                                                           Scenario activeScenario)
        {
            //Parameters definition
            ElementParametersDefinition parametersDefinitionPresModel = new ElementParametersDefinition();
            parametersDefinitionPresModel.SelectedGroup = 0;
            parametersDefinitionPresModel.AllParameters = new ParametersGroupsDefinition();

            // Groups are requested in a fixed order, and that order becomes the order of tabs or
            // sections the editor receives, since nothing re-sorts them later.
            List<ParametersGroupDefinition> groups = new List<ParametersGroupDefinition>();
            // For a type that has no matching group filter, GetParametersGroupDefinition returns
            // null rather than an empty group.
            groups.Add(GetParametersGroupDefinition(UIElementParameterType.Time, filteredParameters, resources, activeScenario));
            groups.Add(GetParametersGroupDefinition(UIElementParameterType.Control, filteredParameters, resources, activeScenario));
            groups.Add(GetParametersGroupDefinition(UIElementParameterType.Cost, filteredParameters, resources, activeScenario));
            groups.Add(GetParametersGroupDefinition(UIElementParameterType.Priority, filteredParameters, resources, activeScenario));
            groups.Add(GetParametersGroupDefinition(UIElementParameterType.Property, filteredParameters, resources, activeScenario));
            groups.Add(GetParametersGroupDefinition(UIElementParameterType.Resource, filteredParameters, resources, activeScenario));
            // Dropping the nulls closes up the indices. For example, if only Time, Cost and
            // Resource have filters, the list is [Time, Cost, Resource] and Cost sits at index 1,
            // not 2.
            parametersDefinitionPresModel.AllParameters.ParametersGroups = groups.Where(item => item != null).ToList();
            
            //First group is selected as default
            parametersDefinitionPresModel.SelectedGroup = 0;

            //Select first parameter as default parameter
            if (parametersDefinitionPresModel.AllParameters.ParametersGroups.Count > 0 &&
                parametersDefinitionPresModel.AllParameters.ParametersGroups[0].Parameters.ParametersItems.Count > 0)
            {
                // Reached only when at least one group exists and the first group has parameters;
                // otherwise FocusedParameter keeps the value the new ElementParametersDefinition
                // starts with. ParametersItems is never null here because
                // GetParametersGroupDefinitions always creates the list. With groups [Time, Cost]
                // where Time holds no parameters, nothing is focused even if Cost has some.
                parametersDefinitionPresModel.FocusedParameter = parametersDefinitionPresModel.AllParameters.ParametersGroups[0].Parameters.ParametersItems[0].ParameterInternalName;
            }

            // A new TemplateTexts is built on every call, so each definitions model gets its own
            // copy of the localized texts.
            parametersDefinitionPresModel.TemplateTexts = GetTemplateTexts();

            // Calendars are offered only at the TorleLinager simulation level. Every other level
            // hides them.
            if (_simulationPreferences.SimulationLevel == SimulationLevel.TorleLinager)
            {
                parametersDefinitionPresModel.ShowCalendars = true;
            }
            else
            {
                parametersDefinitionPresModel.ShowCalendars = false;
            }


            return parametersDefinitionPresModel;
        }

        /// <summary>
        /// parametersDefinition must be the model from GetDefinitionsPresentationModel or shaped
        /// like it, because its AllParameters.ParametersGroups list is searched by name; a null
        /// definitions model or group list throws. Only groups present in the definitions get
        /// values, and each group maps only the parameters its definition lists.
        /// </summary>
        public ElementParameterValues GetValuesPresentationModel(ElementParameters businessModel, 
                                                                 ElementParametersDefinition parametersDefinition, 
                                                                 TimeUnit timeUnit)
        {
            //Parameters values
            ElementParameterValues parametersValuesPresModel = new ElementParameterValues();

            ParametersGroupsValues groupsValues = new ParametersGroupsValues();
            List<ParametersGroupValue> groupValues = new List<ParametersGroupValue>();
            // The lookup compares definition group names, which come from UIElementParameterType
            // member names, with ElementParameterType member names, so the two enums must keep
            // matching names; for Time both give "Time". When no definition group matches, Find
            // gives null, GetParametersGroupValues then returns null, and the entry is removed
            // below.
            groupValues.Add(GetParametersGroupValues(businessModel, 
                                                     ElementParameterType.Time, 
                                                     parametersDefinition.AllParameters.ParametersGroups.Find(g => g.GroupInternalName == ElementParameterType.Time.ToString()),
                                                     timeUnit));
            groupValues.Add(GetParametersGroupValues(businessModel,
                                                     ElementParameterType.Control,
                                                     parametersDefinition.AllParameters.ParametersGroups.Find(g => g.GroupInternalName == ElementParameterType.Control.ToString()),
                                                     timeUnit));
            groupValues.Add(GetParametersGroupValues(businessModel,
                                                     ElementParameterType.Cost,
                                                     parametersDefinition.AllParameters.ParametersGroups.Find(g => g.GroupInternalName == ElementParameterType.Cost.ToString()),
                                                     timeUnit));
            groupValues.Add(GetParametersGroupValues(businessModel,
                                                     ElementParameterType.Priority,
                                                     parametersDefinition.AllParameters.ParametersGroups.Find(g => g.GroupInternalName == ElementParameterType.Priority.ToString()),
                                                     timeUnit));
            groupValues.Add(GetParametersGroupValues(businessModel,
                                                     ElementParameterType.Property,
                                                     parametersDefinition.AllParameters.ParametersGroups.Find(g => g.GroupInternalName == ElementParameterType.Property.ToString()),
                                                     timeUnit));
            groupValues.Add(GetParametersGroupValues(businessModel,
                                                     ElementParameterType.Resource,
                                                     parametersDefinition.AllParameters.ParametersGroups.Find(g => g.GroupInternalName == ElementParameterType.Resource.ToString()),
                                                     timeUnit));

            // The surviving value groups keep the order of the calls above.
            groupsValues.GroupsValues = groupValues.Where(item => item != null).ToList();
            parametersValuesPresModel.AllParametersValues = groupsValues;

            return parametersValuesPresModel;
        }

        public ElementParameters ToBusinessModel(ElementParametersDefinition parametersDefinitions, ElementParameterValues parametersValues)
        {
            // Both models are passed through unchanged, and the result is exactly what the update
            // mapper returns.
            return _updatePresentationModelMapper.Value.ToBusinessModel(parametersDefinitions, parametersValues);
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Gets the parameters group values.
        /// </summary>
        /// <param name="businessModel">The business model.</param>
        /// <param name="groupType">The group type.</param>
        /// <param name="groupDefinition">The group definition.</param>
        /// <param name="timeUnit">The time unit.</param>
        /// <returns></returns>
        private ParametersGroupValue GetParametersGroupValues(ElementParameters businessModel, 
                                                              ElementParameterType groupType, 
                                                              ParametersGroupDefinition groupDefinition,
                                                              TimeUnit timeUnit)
        {
            // A null definition means the group was filtered out of the definitions, so no value
            // entry is produced and the caller drops the null.
            if (groupDefinition == null)
            {
                return null;
            }

            ParametersGroupValue groupValue = new ParametersGroupValue();

            // The value group carries the same internal name as the definition group it was built
            // from.
            groupValue.GroupInternalName = groupDefinition.GroupInternalName;
            // Each case reads the matching sub-collection of businessModel, so businessModel must
            // not be null for any group type except Property, which reads nothing from it.
            switch (groupType)
            {
                case ElementParameterType.Control:
                    // timeUnit is passed to every group mapper; how it affects the values is left
                    // to the values mapper.
                    groupValue.GroupValues = _parameterValuesMapper.GetControlParametersValues(businessModel.ControlParameters, 
                                                                                                groupDefinition.Parameters,
                                                                                                timeUnit);
                    break;
                case ElementParameterType.Cost:
                    groupValue.GroupValues = _parameterValuesMapper.GetCostParametersValues(businessModel.CostParameters, 
                                                                                            groupDefinition.Parameters, 
                                                                                            timeUnit);
                    break;
                case ElementParameterType.Priority:
                    groupValue.GroupValues = _parameterValuesMapper.GetPriorityParametersValues(businessModel.PriorityParameters, 
                                                                                                groupDefinition.Parameters,
                                                                                                timeUnit);
                    break;
                // The Property group still gets an entry with its name, but this method assigns it
                // no GroupValues. Unlike a missing definition it is not null, so it stays in the
                // list.
                case ElementParameterType.Property:
                    break;
                case ElementParameterType.Resource:
                    groupValue.GroupValues = _parameterValuesMapper.GetResourceParametersValues(businessModel.ResourceParameters, 
                                                                                                groupDefinition.Parameters,
                                                                                                timeUnit);
                    break;
                case ElementParameterType.Time:
                    groupValue.GroupValues = _parameterValuesMapper.GetTimeParametersValues(businessModel.TimeParameters,
                                                                                            groupDefinition.Parameters, 
                                                                                            timeUnit);
                    break;
            }

            return groupValue;
        }


        /// <summary>
        /// Gets the parameters group definition.
        /// </summary>
        /// <param name="groupType">Type of the group.</param>
        /// <param name="filteredParameters">The filtered parameters.</param>
        /// <param name="resources">The resources.</param>
        /// <param name="activeScenario">The currently modified scenario.</param>
        /// <returns></returns>
        private ParametersGroupDefinition GetParametersGroupDefinition(UIElementParameterType groupType, 
                                                                       BpmnElementPropertyGroupsFilter filteredParameters,
                                                                       ElementCollection<Resource> resources,
                                                                       Scenario activeScenario)
        {
            // List.Find returns the first filter whose GroupType matches, so when the filter holds
            // two groups of one type only the first is used; no match gives null.
            BpmnElementPropertyGroupFilter groupFilter = filteredParameters.FilteredGroups.Find(
                                                                    g => g.GroupType == groupType);

            if (groupFilter != null)
            {
                ParametersGroupDefinition group = new ParametersGroupDefinition();

                // The internal name is the enum member name, for example "Cost", which
                // GetValuesPresentationModel later matches against ElementParameterType names.
                group.GroupInternalName = groupType.ToString();
                // The display name is resolved before the description, so an enum value outside
                // the six known members throws from GetParametersGroupDisplayName first.
                group.DisplayName = GetParametersGroupDisplayName(groupType);
                group.Description = GetParametersGroupDescription(groupType);
                // Building the parameter list throws when any property in the group has type
                // NotSet, which aborts the whole definitions model and not just this group.
                group.Parameters = GetParametersGroupDefinitions(groupFilter, resources, activeScenario);

                return group;
            }
            else
            {
                // Returning null instead of an empty group keeps any type absent from the filter
                // out of the definitions entirely.
                return null;
            }
        }

        /// <summary>
        /// Gets the parameters group definitions.
        /// </summary>
        /// <param name="groupFilter">The group filter.</param>
        /// <param name="resources">The resources.</param>
        /// <param name="activeScenario">The currently modified scenario.</param>
        /// <returns></returns>
        private ParameterListDefinition GetParametersGroupDefinitions(BpmnElementPropertyGroupFilter groupFilter,
                                                                      ElementCollection<Resource> resources,
                                                                      Scenario activeScenario)
        {
            // The list is always created, even when the group filter lists no properties, so
            // callers can read ParametersItems.Count without a null check.
            ParameterListDefinition parameterDefinitions = new ParameterListDefinition();

            parameterDefinitions.ParametersItems = new List<ParameterDefinition>();
            // Properties are mapped in the filter's order and without de-duplication, so a type
            // listed twice yields two definitions.
            foreach (BpmnElementPropertyFilter filter in groupFilter.FilteredProperties)
            {
                ElementParameterDefinitionType type = filter.PropertyType;

                if (type == ElementParameterDefinitionType.NotSet)
                {
                    // NotSet is rejected before the definition mapper is called, and with a plain
                    // Exception rather than an ArgumentException.
                    throw new Exception("Invalid parameter definition");
                }

                // Every definition in every group receives the same resources collection and
                // active scenario.
                parameterDefinitions.ParametersItems.Add(_parameterDefinitionMapper.GetParameterDefinition(type, resources, activeScenario));
            }

            return parameterDefinitions;
        }

        /// <summary>
        /// Gets the parameters group label description based on its type.
        /// </summary>
        /// <param name="groupType">Type of the group.</param>
        /// <returns></returns>
        private string GetParametersGroupDescription(UIElementParameterType groupType)
        {
            // All six known group types return a null description; only an undefined enum value,
            // such as an integer cast to the enum, falls through to the exception below.
            switch (groupType)
            {
                case UIElementParameterType.Control:
                    return null;
                case UIElementParameterType.Cost:
                    return null;
                case UIElementParameterType.Priority:
                    return null;
                case UIElementParameterType.Property:
                    return null;
                case UIElementParameterType.Resource:
                    return null;
                case UIElementParameterType.Time:
                    return null;
            }

            throw new ArgumentException("Invalid element parameters group type: " + groupType.ToString());
        }

        /// <summary>
        /// Gets the parameters group display name based on its type.
        /// </summary>
        /// <param name="groupType">Type of the group.</param>
        /// <returns></returns>
        private string GetParametersGroupDisplayName(UIElementParameterType groupType)
        {
            // Each known group type maps to its localized resource string; any other value, such
            // as an integer cast to the enum, falls through and throws.
            switch (groupType)
            {
                case UIElementParameterType.Control:
                    return ElementParameterTexts.Control_Text;
                case UIElementParameterType.Cost:
                    return ElementParameterTexts.Cost_Text;
                case UIElementParameterType.Priority:
                    return ElementParameterTexts.Priority_Text;
                case UIElementParameterType.Property:
                    return ElementParameterTexts.Property_Text;
                case UIElementParameterType.Resource:
                    return ElementParameterTexts.Resource_Text;
                case UIElementParameterType.Time:
                    return ElementParameterTexts.Time_Text;
            }

            throw new ArgumentException("Invalid element parameters group type: " + groupType.ToString());
        }

        /// <summary>
        /// Gets the parameter types texts.
        /// </summary>
        /// <returns></returns>
        private List<ParameterGroupTexts> GetParameterTypesTexts()
        {
            // The order of these calls sets the order of the three groups in
            // TemplateTexts.ParamaterTypes: constants, then distributions, then the single
            // expression entry.
            List<ParameterGroupTexts> parameterGroup = new List<ParameterGroupTexts>();

            parameterGroup.Add(GetConstantsTexts());
            parameterGroup.Add(GetDistributionTexts());
            parameterGroup.Add(GetOthersTexts());

            return parameterGroup;
        }

        /// <summary>
        /// Gets the constants texts.
        /// </summary>
        /// <returns></returns>
        private ParameterGroupTexts GetConstantsTexts()
        {
            // Each item pairs a localized name with a ParameterValueType member name as its Type,
            // so the Type strings do not depend on the UI language. Six constants are listed; the
            // Floating_Text label maps to Float and the Numeric_Text label maps to Integer.
            ParameterGroupTexts constant = new ParameterGroupTexts();

            constant.GroupId = constantsGroupId;
            constant.GroupName = ElementParameterTexts.Constants_Text;
            constant.Items = new List<ParameterItem>();

            ParameterItem stringParam = new ParameterItem();
            stringParam.Name = ElementParameterTexts.String_Text;
            stringParam.Type = ParameterValueType.String.ToString();
            constant.Items.Add(stringParam);

            ParameterItem booleanParam = new ParameterItem();
            booleanParam.Name = ElementParameterTexts.Boolean_Text;
            booleanParam.Type = ParameterValueType.Boolean.ToString();
            constant.Items.Add(booleanParam);

            ParameterItem dateTimeParam = new ParameterItem();
            dateTimeParam.Name = ElementParameterTexts.DateTime_Text;
            dateTimeParam.Type = ParameterValueType.DateTime.ToString();
            constant.Items.Add(dateTimeParam);

            ParameterItem durationParam = new ParameterItem();
            durationParam.Name = ElementParameterTexts.Duration_Text;
            durationParam.Type = ParameterValueType.Duration.ToString();
            constant.Items.Add(durationParam);

            ParameterItem floatingParam = new ParameterItem();
            floatingParam.Name = ElementParameterTexts.Floating_Text;
            floatingParam.Type = ParameterValueType.Float.ToString();
            constant.Items.Add(floatingParam);

            ParameterItem numericParam = new ParameterItem();
            numericParam.Name = ElementParameterTexts.Numeric_Text;
            numericParam.Type = ParameterValueType.Integer.ToString();
            constant.Items.Add(numericParam);

            return constant;
        }

        /// <summary>
        /// Gets the distribution texts.
        /// </summary>
        /// <returns></returns>
        private ParameterGroupTexts GetDistributionTexts()
        {
            // Each of the thirteen entries pairs a localized label with a ParameterValueType
            // member name. The labels use the same resources as the type-name fields in
            // GetDistributionTemplateTexts, so editing one resource changes both places.
            ParameterGroupTexts distribution = new ParameterGroupTexts();

            distribution.GroupId = distributionsGroupId;
            distribution.GroupName = ElementParameterTexts.Distributions_Text;
            distribution.Items = new List<ParameterItem>();

            // Items are added in alphabetical order of distribution name, from Beta to Weibull; a
            // new distribution needs a matching ParameterValueType member to supply its Type.
            ParameterItem betaType = new ParameterItem();
            betaType.Name = ElementParameterTexts.BetaDistribution_Text;
            betaType.Type = ParameterValueType.BetaDistribution.ToString();
            distribution.Items.Add(betaType);

            ParameterItem binomialType = new ParameterItem();
            binomialType.Name = ElementParameterTexts.BinomialDistribution_Text;
            binomialType.Type = ParameterValueType.BinomialDistribution.ToString();
            distribution.Items.Add(binomialType);

            ParameterItem erlangType = new ParameterItem();
            erlangType.Name = ElementParameterTexts.ErlangDistribution_Text;
            erlangType.Type = ParameterValueType.ErlangDistribution.ToString();
            distribution.Items.Add(erlangType);

            ParameterItem gammaType = new ParameterItem();
            gammaType.Name = ElementParameterTexts.GammaDistribution_Text;
            gammaType.Type = ParameterValueType.GammaDistribution.ToString();
            distribution.Items.Add(gammaType);

            ParameterItem logNormalType = new ParameterItem();
            logNormalType.Name = ElementParameterTexts.LogNormalDistribution_Text;
            logNormalType.Type = ParameterValueType.LogNormalDistribution.ToString();
            distribution.Items.Add(logNormalType);

            ParameterItem negativeDoubleExponentialType = new ParameterItem();
            negativeDoubleExponentialType.Name = ElementParameterTexts.NegativeExponentialDistribution_Text;
            negativeDoubleExponentialType.Type = ParameterValueType.NegativeExponentialDistribution.ToString();
            distribution.Items.Add(negativeDoubleExponentialType);

            ParameterItem normalType = new ParameterItem();
            normalType.Name = ElementParameterTexts.NormalDistribution_Text;
            normalType.Type = ParameterValueType.NormalDistribution.ToString();
            distribution.Items.Add(normalType);

            ParameterItem poissonType = new ParameterItem();
            poissonType.Name = ElementParameterTexts.PoissonDistribution_Text;
            poissonType.Type = ParameterValueType.PoissonDistribution.ToString();
            distribution.Items.Add(poissonType);

            ParameterItem triangularType = new ParameterItem();
            triangularType.Name = ElementParameterTexts.TriangularDistribution_Text;
            triangularType.Type = ParameterValueType.TriangularDistribution.ToString();
            distribution.Items.Add(triangularType);

            ParameterItem truncatedNormalType = new ParameterItem();
            truncatedNormalType.Name = ElementParameterTexts.TruncatedNormalDistribution_Text;
            truncatedNormalType.Type = ParameterValueType.TruncatedNormalDistribution.ToString();
            distribution.Items.Add(truncatedNormalType);

            ParameterItem uniformType = new ParameterItem();
            uniformType.Name = ElementParameterTexts.UniformDistribution_Text;
            uniformType.Type = ParameterValueType.UniformDistribution.ToString();
            distribution.Items.Add(uniformType);

            ParameterItem userDistType = new ParameterItem();
            userDistType.Name = ElementParameterTexts.UserDistribution_Text;
            userDistType.Type = ParameterValueType.UserDistribution.ToString();
            distribution.Items.Add(userDistType);

            ParameterItem weibullType = new ParameterItem();
            weibullType.Name = ElementParameterTexts.WeibullDistribution_Text;
            weibullType.Type = ParameterValueType.WeibullDistribution.ToString();
            distribution.Items.Add(weibullType);

            return distribution;
        }

        private ParameterGroupTexts GetOthersTexts()
        {
            // The Others group holds a single item, Expression, whose Type is the
            // ParameterValueType.Expression member name.
            ParameterGroupTexts otherType = new ParameterGroupTexts();

            otherType.GroupId = othersGroupId;
            otherType.GroupName = ElementParameterTexts.Others_Text;
            otherType.Items = new List<ParameterItem>();

            ParameterItem expressionTypeItem = new ParameterItem();
            expressionTypeItem.Name = ElementParameterTexts.Expression_Text;
            expressionTypeItem.Type = ParameterValueType.Expression.ToString();
            otherType.Items.Add(expressionTypeItem);

            return otherType;
        }

        private DistributionTemplateTexts GetDistributionTemplateTexts()
        {
            // Fills the captions for the fields of the distribution editors, such as shape, scale,
            // mean and the user data points, followed by the thirteen type names, which are the
            // same resource strings used as item names in GetDistributionTexts.
            DistributionTemplateTexts distribution = new DistributionTemplateTexts();

            distribution.Shape = ElementParameterTexts.Shape_Text;
            distribution.Scale = ElementParameterTexts.Scale_Text;
            distribution.Probability = ElementParameterTexts.Probability_Text;
            distribution.Trials = ElementParameterTexts.Trials_Text;
            distribution.Mean = ElementParameterTexts.Mean_Text;
            distribution.K = ElementParameterTexts.K_Text;
            distribution.StandardDeviation = ElementParameterTexts.StandardDeviation_Text;
            distribution.MostLikely = ElementParameterTexts.MostLikely_Text;
            distribution.Min = ElementParameterTexts.Min_Text;
            distribution.Max = ElementParameterTexts.Max_Text;
            distribution.UserDataPoints = ElementParameterTexts.UserDataPoints_Text;
            distribution.AddUserDataPoint = ElementParameterTexts.AddUserDataPoint;
            distribution.Value = ElementParameterTexts.Value_Text;
            distribution.BetaDistributionTypeText = ElementParameterTexts.BetaDistribution_Text;
            distribution.BinomialDistributionTypeText = ElementParameterTexts.BinomialDistribution_Text;
            distribution.ErlangDistributionTypeText = ElementParameterTexts.ErlangDistribution_Text;
            distribution.GammaDistributionTypeText = ElementParameterTexts.GammaDistribution_Text;
            distribution.LogNormalDistributionTypeText = ElementParameterTexts.LogNormalDistribution_Text;
            distribution.NegativeExponentialDistributionTypeText = ElementParameterTexts.NegativeExponentialDistribution_Text;
            distribution.NormalDistributionTypeText = ElementParameterTexts.NormalDistribution_Text;
            distribution.PoissonDistributionTypeText = ElementParameterTexts.PoissonDistribution_Text;
            distribution.TriangularDistributionTypeText = ElementParameterTexts.TriangularDistribution_Text;
            distribution.TruncatedNormalDistributionTypeText = ElementParameterTexts.TruncatedNormalDistribution_Text;
            distribution.UniformDistributionTypeText = ElementParameterTexts.UniformDistribution_Text;
            distribution.UserDistributionTypeText = ElementParameterTexts.UserDistribution_Text;
            distribution.WeibullDistributionTypeText = ElementParameterTexts.WeibullDistribution_Text;

            return distribution;
        }

        private List<ExpectedResultDefinition> GetResultRequestOptionsTexts()
        {
            // The first argument of each option is a literal English string, not a resource, so it
            // does not change with the UI language; the second is the ResultType member name,
            // which for all five matches the literal, for example "Mean".
            List<ExpectedResultDefinition> resultRequestOptions = new List<ExpectedResultDefinition>();

            resultRequestOptions.Add(new ExpectedResultDefinition("Count", ResultType.Count.ToString()));
            resultRequestOptions.Add(new ExpectedResultDefinition("Maximum", ResultType.Maximum.ToString()));
            resultRequestOptions.Add(new ExpectedResultDefinition("Mean", ResultType.Mean.ToString()));
            resultRequestOptions.Add(new ExpectedResultDefinition("Minimum", ResultType.Minimum.ToString()));
            resultRequestOptions.Add(new ExpectedResultDefinition("Sum", ResultType.Sum.ToString()));

            return resultRequestOptions;
        }

        private EnumerationTemplateTexts GetEnumerationTemplateTexts()
        {
            // Sets the captions for adding, removing and listing enumeration elements, all taken
            // from ElementParameterTexts.
            EnumerationTemplateTexts enumeration = new EnumerationTemplateTexts();

            enumeration.Add = ElementParameterTexts.Add;
            enumeration.Remove = ElementParameterTexts.Remove_Text;
            enumeration.EnumerationElements = ElementParameterTexts.EnumerationElements_Text;

            return enumeration;
        }

        /// <summary>
        /// Gets the template texts.
        /// </summary>
        /// <returns></returns>
        private TemplateTexts GetTemplateTexts()
        {
            // Gathers every text the editor templates read into one object; each helper builds new
            // objects and lists, so nothing is shared between calls.
            TemplateTexts texts = new TemplateTexts();

            texts.AddEnumValue = string.Empty;
            texts.DurationHelp = ElementParameterTexts.DurationHelp_Text;
            texts.EnumValues = string.Empty;
            texts.FalseCaption = ElementParameterTexts.FalseCaption_Text;
            texts.PropertyName = string.Empty;
            texts.TrueCaption = ElementParameterTexts.TrueCaption_Text;
            // Distribution template captions, parameter type groups, result options and
            // enumeration captions are each built by their own helper, so changes to one list stay
            // inside that helper.
            texts.Distrubutions = GetDistributionTemplateTexts();
            texts.ParamaterTypes = GetParameterTypesTexts();
            texts.ResultRequestOptions = GetResultRequestOptionsTexts();
            texts.Enumeration = GetEnumerationTemplateTexts();
            // The OK caption comes from the message box captions in CaptionStrings, while Cancel
            // comes from ElementParameterTexts; the day, hour, minute and second labels below come
            // from BaseTimeUnits.
            texts.OkButtontext = PrireNor.PM.Resources.UI.Controls.CaptionStrings.FrmMessageBox_Ok;
            texts.CancelButtontext = ElementParameterTexts.Cancel_Text;
            texts.AllControlsHeadertext = ElementParameterTexts.AllControlsHeader;
            texts.DaysText = BaseTimeUnits.DaysText;
            texts.HoursText = BaseTimeUnits.HoursText;
            texts.MinutesText = BaseTimeUnits.MinutesText;
            texts.SecondsText = BaseTimeUnits.SecondsText;

            return texts;
        }

        #endregion
    }
}
