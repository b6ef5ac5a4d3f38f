using System;
using System.Collections.Generic;

using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.BusinessLogic.Util.BPSim;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.BusinessLogic.BusinessModel;

using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;
using Prirenor.Injection.Attributes;
using PrireNor.PM.BusinessEntities.BPMN20.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.BusinessLogic
{
    /// <summary>
    /// Logic Facade for element parameters screen
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ElementParametersLogicFacade : IElementParametersLogicFacade
    {
        private ISimulationPreferences _simulationPreferences;

        private ISimulationUtilFacade _simulationUtilFacade;

        public ElementParametersLogicFacade(ISimulationPreferences simulationPreferences, ISimulationUtilFacade simulationUtilFacade)
        {
            _simulationPreferences = simulationPreferences;
            _simulationUtilFacade = simulationUtilFacade;
        }

        /// <summary>
        /// Returns a business model with the information required to know the groups and related information 
        /// to be shown in the bpmn element parameters grid.
        /// </summary>
        /// <param name="element">Element being displayed in the grid</param>
        /// <param name="diagramContext">Diagram configuratio context</param>
        /// <param name="parameterType">Type of parameters to be displayed</param>
        /// <returns>Bpmn element parameters filter (groups and properties) that defines the structure of the grid</returns>
        public BpmnElementPropertyGroupsFilter GetBpmnElementPafPropertiesFilter(GraphicalElementBase element, DiagramContext diagramContext, UIElementParameterType parameterType)
        {
            // The list starts empty and is never null. If nothing is valid, the caller gets a
            // filter with no groups.
            var pafPropertiesFilter = new BpmnElementPropertyGroupsFilter { FilteredGroups = new List<BpmnElementPropertyGroupFilter>() };


            // With All, the six kinds are tried in this fixed order, which becomes the order of
            // the groups. Kinds that are not allowed are simply left out.
            if (parameterType == UIElementParameterType.All)
            {
                AddParametersGroupIfValid(element, diagramContext, pafPropertiesFilter, UIElementParameterType.Time);
                AddParametersGroupIfValid(element, diagramContext, pafPropertiesFilter, UIElementParameterType.Control);
                AddParametersGroupIfValid(element, diagramContext, pafPropertiesFilter, UIElementParameterType.Cost);
                AddParametersGroupIfValid(element, diagramContext, pafPropertiesFilter, UIElementParameterType.Priority);
                AddParametersGroupIfValid(element, diagramContext, pafPropertiesFilter, UIElementParameterType.Resource);
                AddParametersGroupIfValid(element, diagramContext, pafPropertiesFilter, UIElementParameterType.Property);
            }
            else
            {
                // A single requested kind follows the same diagram and level checks as each kind
                // under All.
                AddParametersGroupIfValid(element, diagramContext, pafPropertiesFilter, parameterType);
            }

            return pafPropertiesFilter;
        }

        #region Private methods

        /// <summary>
        /// Adds the parameters group if it's valid for the element, when called for ::All parameters we don't care about 
        /// checking if the element has parameters of that type.
        /// </summary>
        /// <param name="element">Element being displayed in the grid</param>
        /// <param name="diagramContext">Diagram configuratio context</param>
        /// <param name="pafPropertiesFilter">Filter being built</param>
        /// <param name="elemParamType">Filter of parameter types to add as valid</param>
        private void AddParametersGroupIfValid(GraphicalElementBase element, DiagramContext diagramContext, BpmnElementPropertyGroupsFilter pafPropertiesFilter, UIElementParameterType elemParamType)
        {
            ElementParameterType parameterType;
            // The two enums are matched by member name, so a kind is only checked while both enums
            // keep the same name for it. The parse result is ignored, and the IsDefined check
            // below decides whether the kind goes on.
            Enum.TryParse(elemParamType.ToString(), out parameterType);

            //Check that the element supports parameters of the given type
            if (Enum.IsDefined(typeof(ElementParameterType), parameterType))
            {
                var validDefinitionsForDiagram = diagramContext.GetValidElementParameters(parameterType, element);

                // The simulation level is read on every call, so a change in preferences applies
                // the next time the filter is built.
                var validDefinitionsForScreen = _simulationUtilFacade.GetDefinitionsByLevel(_simulationPreferences.SimulationLevel);

                // Flags intersection: a definition survives only if both the diagram and the
                // simulation level allow it. For example, diagram A|B and level B|C leaves only B.
                var validDefinitions = validDefinitionsForDiagram & validDefinitionsForScreen;

                // Groups are added only when they have at least one property, so the grid never
                // shows an empty group.
                if (validDefinitions != ElementParameterDefinitionType.None)
                {
                    pafPropertiesFilter.FilteredGroups.Add(new BpmnElementPropertyGroupFilter { GroupType = elemParamType, FilteredProperties = Convert(validDefinitions) });
                }
            }
        }

        /// <summary>
        /// Converts a BPSim enum into a list of bpmn element properties
        /// </summary>
        /// <param name="elementParameterDefinitions">Parameter definitions</param>
        /// <returns>List of bpmn element properties</returns>
        private List<BpmnElementPropertyFilter> Convert(ElementParameterDefinitionType elementParameterDefinitions)
        {
            var list = new List<BpmnElementPropertyFilter>();
            // Enum.GetValues returns members sorted by value, which fixes the order of the
            // properties in the list.
            foreach (ElementParameterDefinitionType parameterDefinition in Enum.GetValues(typeof(ElementParameterDefinitionType)))
            {
                // None is skipped explicitly, because a zero flag would pass the mask test for
                // every input. A combined member passes only when all of its bits are present, so
                // it can be listed alongside its single-bit parts.
                if (parameterDefinition != ElementParameterDefinitionType.None
                    && (parameterDefinition & elementParameterDefinitions) == parameterDefinition)
                {
                    list.Add(new BpmnElementPropertyFilter { PropertyType = parameterDefinition });
                }
            }

            return list;
        }

        #endregion Private methods
    }

}
