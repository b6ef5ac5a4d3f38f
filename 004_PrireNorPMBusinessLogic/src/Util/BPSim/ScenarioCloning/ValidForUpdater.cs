/*
 * Moves every simulation parameter value that is bound to one calendar onto a freshly generated
 * calendar id, then gives the calendar that id. UpdateForElementParameters draws a single id and
 * walks each element's control, cost, priority, instance, resource and time parameters. Each group
 * method skips missing parts and hands value lists to UpdateValidFor, which rewrites only the
 * values whose ValidFor equals the calendar's current id. The calendar is renamed only after all
 * elements are processed, because the matching depends on its old id.
 */
using System.Collections.Generic;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.BusinessLogic.Util.BPSim.ScenarioCloning
{
    /// <summary>
    /// Registered as one shared instance, which is workable because it keeps no per-call state,
    /// only the calendars helper.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.SingleInstance)]
    internal class ValidForUpdater : IValidForUpdater
    {
        /// <summary>
        /// Source of the fresh calendar id, called once per UpdateForElementParameters call.
        /// </summary>
        private readonly ICalendarsUtil _calendarsUtil;

        public ValidForUpdater(ICalendarsUtil calendarsUtil)
        {
            _calendarsUtil = calendarsUtil;
        }

        public void UpdateForElementParameters(List<ElementParameters> elementParameters, Calendar calendar)
        {
            // One id serves the whole call, so every matched value across all elements points to
            // the same renamed calendar.
            string newCalendarId = _calendarsUtil.GenerateCalendarId();

            foreach (var elementParameterItem in elementParameters)
            {
                UpdateForControlParameters(elementParameterItem.ControlParameters, calendar, newCalendarId);
                UpdateForCostParameters(elementParameterItem.CostParameters, calendar, newCalendarId);
                UpdateForPriorityParameters(elementParameterItem.PriorityParameters, calendar, newCalendarId);
                UpdateForPropertyParameters(elementParameterItem.InstanceParameters, calendar, newCalendarId);
                UpdateForResourceParameters(elementParameterItem.ResourceParameters, calendar, newCalendarId);
                UpdateForTimeParameters(elementParameterItem.TimeParameters, calendar, newCalendarId);
            }

            // This must come after the loop, because UpdateValidFor compares against calendar.Id.
            // Renaming first would leave the old references unmatched and stale. With an empty
            // element list, only the calendar is renamed.
            calendar.Id = newCalendarId;
        }

        private void UpdateForTimeParameters(TimeParameters timeParameters, Calendar calendar,
                                             string newCalendarId)
        {
            // A missing group means this element has nothing to retarget here.
            if (timeParameters == null)
            {
                return;
            }

            if (timeParameters.ProcessingTime != null)
            {
                UpdateValidFor(timeParameters.ProcessingTime.Items, calendar, newCalendarId);
            }
            
            if (timeParameters.WaitTime != null)
            {
                UpdateValidFor(timeParameters.WaitTime.Items, calendar, newCalendarId);
            }
        }

        /// <summary>
        /// Each of the four control value kinds is optional and checked on its own, so one missing
        /// kind does not stop the others.
        /// </summary>
        private void UpdateForControlParameters(ControlParameters controlParameters, Calendar calendar,
                                                string newCalendarId)
        {
            if (controlParameters == null)
            {
                return;
            }

            if (controlParameters.InterTriggerTimer != null)
            {
                UpdateValidFor(controlParameters.InterTriggerTimer.Items, calendar, newCalendarId);
            }

            if (controlParameters.Condition != null)
            {
                UpdateValidFor(controlParameters.Condition.Items, calendar, newCalendarId);
            }

            if (controlParameters.Probability != null)
            {
                UpdateValidFor(controlParameters.Probability.Items, calendar, newCalendarId);
            }

            if (controlParameters.TriggerCount != null)
            {
                UpdateValidFor(controlParameters.TriggerCount.Items, calendar, newCalendarId);
            }
        }

        private void UpdateForCostParameters(CostParameters costParameters, Calendar calendar,
                                             string newCalendarId)
        {
            if (costParameters == null)
            {
                return;
            }
            if (costParameters.FixedCost != null)
            {
                UpdateValidFor(costParameters.FixedCost.Items, calendar, newCalendarId);
            }
            if (costParameters.UnitCost != null)
            {
                UpdateValidFor(costParameters.UnitCost.Items, calendar, newCalendarId);
            }
        }

        private void UpdateForPriorityParameters(PriorityParameters priorityParameters, Calendar calendar,
                                                 string newCalendarId)
        {
            if (priorityParameters == null)
            {
                return;
            }

            if (priorityParameters.Interruptible != null)
            {
                UpdateValidFor(priorityParameters.Interruptible.Items, calendar, newCalendarId);
            }

            if (priorityParameters.Priority != null)
            {
                UpdateValidFor(priorityParameters.Priority.Items, calendar, newCalendarId);
            }
        }

        /// <summary>
        /// InstanceParameters arrive as a list, and each entry carries its own value list.
        /// </summary>
        private void UpdateForPropertyParameters(List<InstanceParameters> propertyParameters, Calendar calendar,
                                                 string newCalendarId)
        {
            // A null or empty list leaves nothing to update.
            if (propertyParameters == null || propertyParameters.Count == 0)
            {
                return;
            }

            propertyParameters.ForEach(propertyParameter =>
                                       UpdateValidFor(propertyParameter.Items, calendar, newCalendarId));
        }

        private void UpdateForResourceParameters(ResourceParameters resourceParameters, Calendar calendar,
                                                 string newCalendarId)
        {
            if (resourceParameters == null)
            {
                return;
            }

            if (resourceParameters.Selection != null)
            {
                UpdateValidFor(resourceParameters.Selection.Items, calendar, newCalendarId);
            }

            // Each role entry holds a separate value list, so every entry is retargeted.
            if (resourceParameters.Role != null && resourceParameters.Role.Count > 0)
            {
                resourceParameters.Role.ForEach(resourceParameter =>
                    UpdateValidFor(resourceParameter.Items, calendar, newCalendarId));
            }

            if (resourceParameters.Quantity != null)
            {
                UpdateValidFor(resourceParameters.Quantity.Items, calendar, newCalendarId);
            }

            if (resourceParameters.Availability != null)
            {
                UpdateValidFor(resourceParameters.Availability.Items, calendar, newCalendarId);
            }
        }

        /// <summary>
        /// For example, with calendar.Id "A" and newCalendarId "B", values with ValidFor "A" become
        /// "B". Values with "C", null or empty keep what they had, so unbound values stay unbound.
        /// </summary>
        private void UpdateValidFor(List<ParameterValue> items, Calendar calendar, string newCalendarId)
        {
            // CompareTo is a culture-sensitive comparison, not an ordinal one. A non-null string
            // compares greater than null, so if calendar.Id is null, no value matches.
            items.ForEach(item => item.ValidFor =
                                  !string.IsNullOrEmpty(item.ValidFor) && item.ValidFor.CompareTo(calendar.Id) == 0
                                      ? newCalendarId
                                      : item.ValidFor);
        }
    }
}
