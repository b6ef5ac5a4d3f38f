/*
 * Writes the resources editor's availability and cost values into a BPSim scenario's element
 * parameters, changing them in place. UpdateResources stores the scenario in a field that every
 * helper reads. It then runs the availability pass before the cost pass, so an entry created by
 * the first pass is found by the second. Each pass looks up a resource's ElementParameters by
 * ElementRef and creates one only when some value in the whole list is non-blank. It then adds,
 * replaces or removes the parsed values. ClearUnusedProperties drops empty parameter groups and
 * takes an entry out of the scenario once it has neither resource nor cost parameters.
 */
using System;
using System.Collections.Generic;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel.Values;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.Presenter.Mappers
{
    /// <summary>
    /// Extended mapper to BPSim resources.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ViewModelToBPSimResourcesMapper : IViewModelToBPSimResourcesMapper
    {
        /// <summary>
        /// Active scenario from simulation loaded project
        /// </summary>
        private Scenario _activeScenario;

        /// <summary>
        /// Updates the resources processing values.
        /// </summary>
        /// <param name="activeScenario">The active scenario.</param>
        /// <param name="resourcesSimulationParametersValue">The resources simulation parameters value.</param>
        public void UpdateResources(Scenario activeScenario, ResourcesSimulationParametersValue resourcesSimulationParametersValue)
        {
            // Every helper reads this field, so it must be assigned before either pass runs.
            _activeScenario = activeScenario;
            // Availability runs first because the cost pass calls ClearUnusedProperties on every
            // entry it finds. That call also drops a ResourceParameters whose quantity list the
            // availability pass left empty.
            UpdateAvailabilityValues(resourcesSimulationParametersValue.ResourcesAvailabilityValues);
            UpdateCostValues(resourcesSimulationParametersValue.ResourcesCostsValues);
        }

        /// <summary>
        /// Creates a new resource element parameters.
        /// </summary>
        /// <param name="resourceId">The resource id.</param>
        /// <returns>The created element parameters.</returns>
        private ElementParameters CreateNewResourceElementParameters(string resourceId)
        {
            // The new entry joins the scenario at once, so later Find calls in either pass see it;
            // the caller fills in its parameter groups.
            var epResource = new ElementParameters();
            epResource.ElementRef = resourceId;
            _activeScenario.ElementParameters.Add(epResource);
            return epResource;
        }

        #region Availability Values

        /// <summary>
        /// Verifies the resource parameters.
        /// </summary>
        /// <param name="epResource">The resource element parameters.</param>
        private void VerifyResourceParameters(ElementParameters epResource)
        {
            // Builds the structure only when ResourceParameters is missing; an existing
            // ResourceParameters with a null Quantity is left as is, which is why callers check
            // Quantity again.
            if (epResource != null && epResource.ResourceParameters == null)
            {
                epResource.ResourceParameters = new ResourceParameters();
                epResource.ResourceParameters.Quantity = new Parameter();
                epResource.ResourceParameters.Quantity.Items = new List<ParameterValue>();
            }
        }

        /// <summary>
        /// Updates the availability values.
        /// </summary>
        /// <param name="availabilityValuesList">The availability values list.</param>
        private void UpdateAvailabilityValues(List<AvailabilityValues> availabilityValuesList)
        {
            // The flag covers the whole list, not one resource: if any resource has a non-blank
            // quantity, every resource without an entry gets one, even a resource whose own
            // quantities are all blank.
            bool hasOneAvailabilityValue = AvailabilityValuesListHasValues(availabilityValuesList);
            foreach (var availabilityValues in availabilityValuesList)
            {
                // Equals is called on each entry's ElementRef, so every ElementParameters in the
                // scenario needs a non-null ElementRef for this lookup.
                ElementParameters epResource = _activeScenario.ElementParameters.Find(ep => ep.ElementRef.Equals(availabilityValues.ResourceId));
                if (epResource == null && hasOneAvailabilityValue)
                {
                    epResource = CreateNewResourceElementParameters(availabilityValues.ResourceId);
                }
                // Runs for found entries too, so the quantity list exists before values are
                // matched; a null epResource is ignored.
                VerifyResourceParameters(epResource);

                // Null here means no entry existed and no quantity in the list is filled, so
                // nothing is written for this resource.
                if (epResource != null)
                {
                    foreach (var calendarQuantityValue in availabilityValues.CalendarsValues)
                    {
                        string calendarId = calendarQuantityValue.CalendarId;
                        // The default calendar is stored as a quantity with a null ValidFor, so
                        // the marker id becomes null before values are matched or created.
                        if (calendarId == "__DEFAULT__CALENDAR__")
                        {
                            calendarId = null;
                        }

                        ParameterValue calendarParameterValue = null;
                        // Quantity or its Items may be null on an entry that already had
                        // ResourceParameters, since VerifyResourceParameters leaves those alone.
                        if (epResource.ResourceParameters != null && epResource.ResourceParameters.Quantity != null
                            && epResource.ResourceParameters.Quantity.Items != null
                            && epResource.ResourceParameters.Quantity.Items.Count > 0)
                        {
                            // Matches ValidFor by string equality, so a null id finds the
                            // default-calendar value; only the first match is used.
                            calendarParameterValue =
                                epResource.ResourceParameters.Quantity.Items.Find(q => q.ValidFor == calendarId);
                        }

                        // Yields null for a blank or non-integer quantity such as "" or "2.5", and
                        // UpdateResourceQuantity treats that null as removal of any existing
                        // value.
                        var calendarQuantity = GetCalendarQuantity(
                            calendarParameterValue,
                            calendarQuantityValue.Quantity, 
                            calendarId);

                        UpdateResourceQuantity(epResource, calendarParameterValue, calendarQuantity);   
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether the <c>AvailabilityValuesList</c> has values.
        /// </summary>
        /// <param name="availabilityValuesList">The availability values list.</param>
        /// <returns>The indication.</returns>
        private bool AvailabilityValuesListHasValues(List<AvailabilityValues> availabilityValuesList)
        {
            // Returns on the first quantity that is not blank; the text is not parsed here, so
            // "abc" counts as a value even though it later maps to nothing.
            foreach (var availabilityValue in availabilityValuesList)
            {
                foreach (var calendar in availabilityValue.CalendarsValues)
                {
                    if (!string.IsNullOrEmpty(calendar.Quantity) && !string.IsNullOrWhiteSpace(calendar.Quantity))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Updates the resource quantity.
        /// </summary>
        /// <param name="epResource">The resource element parameters.</param>
        /// <param name="parameterValue">The parameter value.</param>
        /// <param name="numericParameter">The quantity</param>
        private void UpdateResourceQuantity(ElementParameters epResource, ParameterValue parameterValue, NumericParameter numericParameter)
        {
            // Four cases: an existing value with no new one is removed, both present replaces it,
            // only a new one appends it, and neither does nothing.
            if (parameterValue != null)
            {
                if (numericParameter == null)
                {
                    // Removing the last quantity lets ClearUnusedProperties null the
                    // ResourceParameters and, when no costs remain, take the entry out of the
                    // scenario.
                    epResource.ResourceParameters.Quantity.Items.Remove(parameterValue);
                    ClearUnusedProperties(epResource);
                }
                else
                {
                    // When GetCalendarQuantity reused the existing NumericParameter this stores
                    // the same object; it matters when the old value was another ParameterValue
                    // type.
                    int parameterValueIndex = epResource.ResourceParameters.Quantity.Items.IndexOf(parameterValue);
                    if (parameterValueIndex > -1)
                    {
                        epResource.ResourceParameters.Quantity.Items[parameterValueIndex] = numericParameter;
                    }
                }
            }
            else if (numericParameter != null)
            {
                // An earlier iteration may have removed the ResourceParameters and the entry
                // itself. For example, clearing calendar A's only value empties the list and
                // removes the entry, and a value for calendar B then rebuilds both here.
                VerifyResourceParameters(epResource);
                if (epResource.ResourceParameters.Quantity == null)
                {
                    epResource.ResourceParameters.Quantity = new Parameter();
                }
                if (!_activeScenario.ElementParameters.Contains(epResource))
                {
                    _activeScenario.ElementParameters.Add(epResource);
                }
                epResource.ResourceParameters.Quantity.Items.Add(numericParameter);
            }
        }

        /// <summary>
        /// Gets the calendar quantity.
        /// </summary>
        /// <param name="parameterValue">If parameter value exists, it will be updated, otherwise a new one will be created.</param>
        /// <param name="quantityValue">The quantity value.</param>
        /// <param name="calendarId">The calendar id.</param>
        /// <returns>
        /// A new or updated parameter value.
        /// </returns>
        private NumericParameter GetCalendarQuantity(ParameterValue parameterValue, string quantityValue, string calendarId)
        {
            long quantity = 0;
            // An existing value of another ParameterValue type gives null here, so a new
            // NumericParameter is built instead of converting it.
            NumericParameter numericParameter = parameterValue as NumericParameter;
            // Integer parse only: "3" gives Value 3 with ValueSpecified set, while "3.5", "" or
            // null fail and the method returns null.
            if (long.TryParse(quantityValue, out quantity))
            {
                // An existing NumericParameter is changed in place, so the object already in the
                // Items list carries the new value.
                if (numericParameter == null)
                {
                    numericParameter = new NumericParameter { ValidFor = calendarId };
                }
                numericParameter.ValueSpecified = true;
                numericParameter.Value = quantity;
                return numericParameter;
            }

            return null;
        }
        #endregion


        #region Cost Values

        /// <summary>
        /// Verifies the cost parameters.
        /// </summary>
        /// <param name="epResource">The resource element parameters.</param>
        private void VerifyCostParameters(ElementParameters epResource)
        {
            if (epResource != null && epResource.CostParameters == null)
            {
                epResource.CostParameters = new CostParameters();
            }
        }

        /// <summary>
        /// Updates the resources costs values.
        /// </summary>
        /// <param name="costValuesList">The cost values list.</param>
        private void UpdateCostValues(List<CostsValues> costValuesList)
        {
            // As with availability, one filled cost anywhere in the list makes every resource
            // without an entry get one.
            bool hasOneCostValue = CostValueListHasValues(costValuesList);
            foreach (var costValues in costValuesList)
            {
                ElementParameters epResource = _activeScenario.ElementParameters.Find(ep => ep.ElementRef.Equals(costValues.ResourceId));
                if (epResource == null && hasOneCostValue)
                {
                    epResource = CreateNewResourceElementParameters(costValues.ResourceId);
                }
                // CostParameters is created for any found entry even if both costs end up null;
                // ClearUnusedProperties below removes it again then.
                VerifyCostParameters(epResource);

                if (epResource != null)
                {
                    // GetResourceCost returns null for blank or unparseable text, so this
                    // assignment also clears a cost emptied in the editor.
                    epResource.CostParameters.FixedCost = GetResourceCost(
                        epResource.CostParameters.FixedCost, 
                        costValues.FixedCostValue);

                    epResource.CostParameters.UnitCost = GetResourceCost(
                        epResource.CostParameters.UnitCost,
                        costValues.UnitCostValue);  

                    // Also drops a ResourceParameters with an empty quantity list and removes
                    // entries left with nothing.
                    ClearUnusedProperties(epResource);
                }
            }
        }

        /// <summary>
        /// Determines whether the <c>CostValuesList</c> has values.
        /// </summary>
        /// <param name="costValuesList">The cost values list.</param>
        /// <returns>The indication.</returns>
        private bool CostValueListHasValues(List<CostsValues> costValuesList)
        {
            foreach (var costValue in costValuesList)
            {
                if ((!string.IsNullOrEmpty(costValue.FixedCostValue) && !string.IsNullOrWhiteSpace(costValue.FixedCostValue))
                    || (!string.IsNullOrEmpty(costValue.UnitCostValue) && !string.IsNullOrWhiteSpace(costValue.UnitCostValue)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the resource cost.
        /// </summary>
        /// <param name="sourceCostParameter">The source cost parameter.</param>
        /// <param name="updatedCostValue">The updated cost value.</param>
        /// <returns>The new cost parameter value.</returns>
        private Parameter GetResourceCost(Parameter sourceCostParameter, string updatedCostValue)
        {
            double cost = 0;
            // double.TryParse uses the current culture, so the decimal separator depends on it;
            // "12.5" gives 12.5 where '.' is the separator.
            if (!string.IsNullOrEmpty(updatedCostValue) && double.TryParse(updatedCostValue, out cost))
            {
                if (sourceCostParameter == null)
                {
                    sourceCostParameter = new Parameter();
                }

                // Items is replaced with a fresh one-element list, so any earlier values of this
                // cost are discarded and only the new FloatingParameter remains.
                sourceCostParameter.Items = new List<ParameterValue>();
                sourceCostParameter.Items.Add(new FloatingParameter { ValueSpecified = true, Value = cost });

                return sourceCostParameter;
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Clears the unused properties.
        /// </summary>
        /// <param name="epResource">The resource element parameters.</param>
        private void ClearUnusedProperties(ElementParameters epResource)
        {
            // ResourceParameters is dropped only when Quantity and its Items exist and the list is
            // empty; with a null Quantity it is kept.
            if (epResource.ResourceParameters != null)
            {
                if (epResource.ResourceParameters.Quantity != null && epResource.ResourceParameters.Quantity.Items != null
                    && epResource.ResourceParameters.Quantity.Items.Count == 0)
                {
                    epResource.ResourceParameters = null;
                }
            }

            if (epResource.CostParameters != null)
            {
                if (epResource.CostParameters.FixedCost == null && epResource.CostParameters.UnitCost == null)
                {
                    epResource.CostParameters = null;
                }
            }

            // An entry with neither group leaves the scenario; List.Remove just returns false when
            // it is already out.
            if (epResource.ResourceParameters == null && epResource.CostParameters == null)
            {
                _activeScenario.ElementParameters.Remove(epResource);
            }
        }
    }
}
