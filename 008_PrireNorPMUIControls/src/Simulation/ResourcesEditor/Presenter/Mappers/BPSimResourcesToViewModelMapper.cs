/*
 * Turns a process model's resources and calendars plus a BPSim scenario into the definitions and
 * values the resources editor shows. GetDefinitions builds the editor's columns and rows: one
 * definition per model resource, and calendar definitions that always start with the
 * "__DEFAULT__CALENDAR__" entry. GetValues takes those definitions as input, so it must be called
 * after GetDefinitions. It walks the same resources and calendars to read quantities and costs
 * from the scenario's element parameters. The mapper keeps no fields, so the singleton
 * registration shares no state between calls.
 */
using System.Collections.Generic;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.Resources.Simulation;
using PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel.Definitions;
using PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel.Values;
using Prirenor.Injection.Attributes;


namespace PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.Presenter.Mappers
{
    /// <summary>
    /// Class to convert a BPSimResources into the presentation model.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class BPSimResourcesToViewModelMapper:IBPSimResourcesToViewModelMapper
    {
        #region Public Methods

        /// <summary>
        /// Gets the definitions for the calendars and resource list.
        /// </summary>
        /// <param name="modelResources">The model resources.</param>
        /// <param name="calendars">The calendars.</param>
        /// <param name="simulationLevel">The simulation level.</param>
        /// <returns>The definitions</returns>
        public ResourcesSimulationParametersDefinition GetDefinitions(ElementCollection<Resource> modelResources, List<Calendar> calendars, SimulationLevel simulationLevel)
        {
            var definition = new ResourcesSimulationParametersDefinition();

            // Only process-level simulation shows the calendar buttons; at any other level
            // ShowCalendars keeps its default value.
            if (simulationLevel == SimulationLevel.ProcessLevel)
            {
                definition.ShowCalendars = true;
            }

            definition.ResourcesDefinitions = GetResourcesDefinitions(modelResources);

            // The simulation level is passed on because it also decides whether model calendars
            // are listed and how the default entry is captioned.
            definition.ResourcesCalendarsDefinitions = GetCalendarsDefinitions(calendars, simulationLevel);
            definition.TemplateTexts = GetTemplateTexts();

            return definition;
        }

        /// <summary>
        /// Gets the values for the calendar list.
        /// </summary>
        /// <param name="activeScenario">The active scenario.</param>
        /// <param name="definition">The calendar definition to use to build the values.</param>
        /// <returns>The values</returns>
        public ResourcesSimulationParametersValue GetValues(Scenario activeScenario, ResourcesSimulationParametersDefinition definition)
        {
            var simulationValue = new ResourcesSimulationParametersValue();
            simulationValue.ResourcesAvailabilityValues = new List<AvailabilityValues>();
            simulationValue.ResourcesCostsValues = new List<CostsValues>();
            // For each resource, one availability entry and one cost entry are produced in
            // definition order. For example, 2 resources and 4 calendar definitions give 2
            // availability entries of 4 quantities each, plus 2 cost entries.
            foreach (var resourceDefinition in definition.ResourcesDefinitions)
            {
                //availabilities
                var resourceAvalability = new AvailabilityValues();
                resourceAvalability.ResourceId = resourceDefinition.ResourceId;
                resourceAvalability.CalendarsValues = new List<CalendarQuantityValue>();
                // Parameters are matched by comparing ElementRef with the resource's BPMN id. When
                // the resource has no parameters in the scenario, the result is null and both
                // helpers then fill in empty strings.
                var resourceElementParameters = activeScenario.ElementParameters.Find(ep => ep.ElementRef.Equals(resourceDefinition.ResourceId));

                foreach (var calendarDefinition in definition.ResourcesCalendarsDefinitions)
                {
                    // One quantity is added per calendar definition, in definition order, so each
                    // row has the same columns as the definitions, with the default calendar
                    // first.
                    resourceAvalability.CalendarsValues.Add(GetCalendarQuantity(calendarDefinition.CalendarId, resourceElementParameters));
                }


                //Costs
                simulationValue.ResourcesCostsValues.Add(GetCostsValues(resourceElementParameters, resourceDefinition));

                simulationValue.ResourcesAvailabilityValues.Add(resourceAvalability);

            }
            return simulationValue;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the resources definitions.
        /// </summary>
        /// <param name="modelResources">The model resources.</param>
        private List<ResourceDefinition> GetResourcesDefinitions(ElementCollection<Resource> modelResources)
        {
            var resourcesDefinitions = new List<ResourceDefinition>();
            foreach (var resource in modelResources)
            {
                // ResourceId takes the BPMN id; GetValues later uses it to find the resource's
                // element parameters in the scenario.
                resourcesDefinitions.Add(new ResourceDefinition()
                {
                    ResourceId = resource.BpmnId,
                    DisplayName = resource.DisplayName
                });
            }

            return resourcesDefinitions;
        }

        /// <summary>
        /// Gets the calendar definitions.
        /// </summary>
        /// <param name="calendars">The calendars.</param>
        /// <param name="simulationLevel">The simulation level.</param>
        private List<CalendarDefinition> GetCalendarsDefinitions(List<Calendar> calendars, SimulationLevel simulationLevel)
        {
            var calendarDefinitions = new List<CalendarDefinition>();

            // The default calendar has a fixed id rather than a model calendar id.
            // GetCalendarQuantity checks for this id to select the quantity item that has no
            // ValidFor.
            var calendar = new CalendarDefinition()
             {
                 CalendarId = "__DEFAULT__CALENDAR__"
             };

            // At process level this column is the default calendar; at other levels it is the only
            // column, so it is captioned as plain quantities.
            if (simulationLevel == SimulationLevel.ProcessLevel)
                calendar.DisplayName = CaptionStrings.Resources_DefaultCalendar;
            else
                calendar.DisplayName = CaptionStrings.Resources_Quantities;

            calendarDefinitions.Add(calendar);

            // Model calendars are added only at process level. With 3 model calendars the list
            // holds 4 definitions; at other levels it holds just the default one, and the
            // calendars argument is not read.
            if (simulationLevel == SimulationLevel.ProcessLevel)
            {
                foreach (var modelCalendar in calendars)
                {
                    calendarDefinitions.Add(new CalendarDefinition()
                    {
                        CalendarId = modelCalendar.Id,
                        DisplayName = modelCalendar.Name
                    });
                }
            }
            return calendarDefinitions;
        }

        /// <summary>
        /// Gets the array of template texts.
        /// </summary>
        private ResourcesTemplateTexts GetTemplateTexts()
        {
            return new ResourcesTemplateTexts()
            {
                CalendarsButtonText = CaptionStrings.Calendars_CalendarTitle,
                CalendarsButtonTooltip = CaptionStrings.Resources_CalendarsTooltip,
                ResourcesButtonText = CaptionStrings.Resources,
                ResourcesButtonTooltip = CaptionStrings.Resources_ResourcesToolip,
                Availability = CaptionStrings.Resources_Availability,
                Costs = CaptionStrings.Resources_Costs,
                FixedCost = CaptionStrings.Resources_FixedCost,
                OkButton = Resources.UI.Controls.CaptionStrings.FrmMessageBox_Ok,
                Resources = CaptionStrings.Resources,
                UnitCost = CaptionStrings.Resources_UnitCost,
            };
        }

        /// <summary>
        /// Gets the quantity of a calendar from the resource parameters.
        /// </summary>
        /// <param name="calendarId">The calendar id.</param>
        /// <param name="resourceElementParameters">The resource element parameters.</param>
        private CalendarQuantityValue GetCalendarQuantity(string calendarId, ElementParameters resourceElementParameters)
        {
            var quantityValue = new CalendarQuantityValue();
            // The calendar id is set even when no quantity is found, so the view can still match
            // the cell to its column.
            quantityValue.CalendarId = calendarId;

            ParameterValue quantityParameterValue = null;

            // Each link in the chain is checked so that missing parameters, quantities or empty
            // item lists all lead to an empty quantity instead of an exception.
            if (resourceElementParameters != null && resourceElementParameters.ResourceParameters != null && resourceElementParameters.ResourceParameters.Quantity != null && resourceElementParameters.ResourceParameters.Quantity.Items != null && resourceElementParameters.ResourceParameters.Quantity.Items.Count > 0)
            {
                if (calendarId == "__DEFAULT__CALENDAR__")
                {
                    // Quantity items with no ValidFor belong to the default calendar. Find returns
                    // the first match, so later duplicates are ignored.
                    quantityParameterValue = resourceElementParameters.ResourceParameters.Quantity.Items.Find(q => q.ValidFor == null);
                }
                else
                {
                    // Other calendars match on ValidFor equal to the calendar id; a calendar with
                    // no matching item gets an empty quantity.
                    quantityParameterValue = resourceElementParameters.ResourceParameters.Quantity.Items.Find(q => q.ValidFor == calendarId);
                }
            }

            // Only numeric parameters give a quantity. A matched item of any other parameter type
            // is shown as empty, just like a missing one.
            var quantity = quantityParameterValue as NumericParameter;
            if (quantity != null)
                quantityValue.Quantity = quantity.Value.ToString();
            else
                quantityValue.Quantity = string.Empty;
            return quantityValue;

        }

        /// <summary>
        /// Gets the first costs from a list of costs.
        /// </summary>
        /// <param name="resourceElementParameters">The resource element parameters.</param>
        /// <param name="resourceDefinition">The resource definition.</param>
        private CostsValues GetCostsValues(ElementParameters resourceElementParameters, ResourceDefinition resourceDefinition)
        {

            // The resource id comes from the definition, so each cost entry lines up with its
            // availability entry even when no parameters exist.
            var costValue = new CostsValues();
            costValue.ResourceId = resourceDefinition.ResourceId;
            FloatingParameter fixedCost = null;

            if (resourceElementParameters != null && resourceElementParameters.CostParameters!=null && resourceElementParameters.CostParameters.FixedCost != null && resourceElementParameters.CostParameters.FixedCost.Items != null && resourceElementParameters.CostParameters.FixedCost.Items.Count > 0)
            {
                // Only the first fixed-cost item is read, and only if it is a floating parameter;
                // further items are ignored.
                fixedCost = resourceElementParameters.CostParameters.FixedCost.Items[0] as FloatingParameter;
            }
            // An empty string, not zero, marks a missing fixed cost, so the view can tell "not
            // set" apart from a cost of 0.
            if (fixedCost != null)
                costValue.FixedCostValue = fixedCost.Value.ToString();
            else
                costValue.FixedCostValue = string.Empty;

            FloatingParameter unitCost = null;

            if (resourceElementParameters != null && resourceElementParameters.CostParameters != null && resourceElementParameters.CostParameters.UnitCost != null && resourceElementParameters.CostParameters.UnitCost.Items != null && resourceElementParameters.CostParameters.UnitCost.Items.Count > 0)
            {
                // The unit cost follows the same rule as the fixed cost: the first item only, and
                // only if it is a floating parameter.
                unitCost = resourceElementParameters.CostParameters.UnitCost.Items[0] as FloatingParameter;
            }
            // Either cost can be empty on its own; a resource with only a unit cost gets an empty
            // fixed cost and a filled unit cost.
            if (unitCost != null)
                costValue.UnitCostValue = unitCost.Value.ToString();
            else
                costValue.UnitCostValue = string.Empty;

            return costValue;
        }
        #endregion
    }
}
