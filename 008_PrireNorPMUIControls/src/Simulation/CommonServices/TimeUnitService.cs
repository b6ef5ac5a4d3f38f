/*
 * Turns a simulation element parameter kind into a localized display label, adding a time unit
 * only where one applies. GetDisplayName first asks GetUnit for the unit text, then picks the
 * label by parameter kind and joins label and unit with one space when the unit is non-empty.
 * GetUnit decides whether a unit applies and defers to GetTimeUnitText, which maps a TimeUnit to
 * its resource text. The class holds no state and is registered as the singleton default
 * implementation of ITimeUnitService.
 */
using System;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.Commons.DependencyInjection;
using PrireNor.Commons.DependencyInjection.DependencyInjector;
using PrireNor.PM.Resources.Simulation;
using Prirenor.Injection.Attributes;
using PrireNor.PM.BusinessEntities.BPMN20.Attributes;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

namespace PrireNor.PM.UI.Controls.Simulation.CommonServices
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class TimeUnitService : ITimeUnitService
    {
        /// <summary>
        /// Both switches here and in GetUnit list the same nineteen parameter kinds, so every kind
        /// that passes GetUnit also gets a label here. Any other kind throws.
        /// </summary>
        public string GetDisplayName(ElementParameterDefinitionType paramDefType, ParameterValueType paramValueType, TimeUnit timeUnit)
        {
            // Computed for every kind before the switch, including those whose label never uses
            // it.
            string unit = GetUnit(paramDefType, paramValueType, timeUnit);

            switch (paramDefType)
            {
                // TransferTime, QueueTime, SetUpTime, ValidationTime and ReworkTime keep the unit
                // branch, but GetUnit currently returns empty for them, so only the bare text is
                // produced.
                case ElementParameterDefinitionType.TransferTime:
                    {
                        if (!string.IsNullOrEmpty(unit))
                        {
                            return string.Format("{0} {1}",ElementParameterTexts.TransferTime_Text, unit);
                        }
                        return ElementParameterTexts.TransferTime_Text;
                    }
                case ElementParameterDefinitionType.QueueTime:
                    {
                        if (!string.IsNullOrEmpty(unit))
                        {
                            return string.Format("{0} {1}", ElementParameterTexts.QueueTime_Text, unit);
                        }
                        return ElementParameterTexts.QueueTime_Text;
                    }
                // One of the three kinds that can carry a unit. Example: WaitTime with a
                // non-Enumeration value and TimeUnit.s gives WaitTime_Text, a space, then
                // SecondsTimeUnit. With an Enumeration value it gives WaitTime_Text alone.
                case ElementParameterDefinitionType.WaitTime:
                    {
                        if (!string.IsNullOrEmpty(unit))
                        {
                            return string.Format("{0} {1}", ElementParameterTexts.WaitTime_Text, unit);
                        }
                        return ElementParameterTexts.WaitTime_Text;
                    }
                case ElementParameterDefinitionType.SetUpTime:
                    {
                        if (!string.IsNullOrEmpty(unit))
                        {
                            return string.Format("{0} {1}", ElementParameterTexts.SetupTime_Text, unit);
                        }
                        return ElementParameterTexts.SetupTime_Text;
                    }
                // Like WaitTime, this label carries the unit text whenever the value type is not
                // Enumeration.
                case ElementParameterDefinitionType.ProcessingTime:
                    {
                        if (!string.IsNullOrEmpty(unit))
                        {
                            return string.Format("{0} {1}", ElementParameterTexts.ProcessingTime_Text, unit);
                        }
                        return ElementParameterTexts.ProcessingTime_Text;
                    }
                case ElementParameterDefinitionType.ValidationTime:
                    {
                        if (!string.IsNullOrEmpty(unit))
                        {
                            return string.Format("{0} {1}", ElementParameterTexts.ValidationTime_Text, unit);
                        }
                        return ElementParameterTexts.ValidationTime_Text;
                    }
                case ElementParameterDefinitionType.ReworkTime:
                    {
                        if (!string.IsNullOrEmpty(unit))
                        {
                            return string.Format("{0} {1}", ElementParameterTexts.ReworkTime_Text, unit);
                        }
                        return ElementParameterTexts.ReworkTime_Text;
                    }
                // The third kind with a unit. An inter-trigger time in hours appends
                // HoursTimeUnit.
                case ElementParameterDefinitionType.InterTriggerTimer:
                    {
                        if (!string.IsNullOrEmpty(unit))
                        {
                            return string.Format("{0} {1}", ElementParameterTexts.InterTriggerTimer_Text, unit);
                        }
                        return ElementParameterTexts.InterTriggerTimer_Text;
                    }
                // From here on, no branch reads the unit. Each returns only its resource text,
                // whatever the value type or time unit.
                case ElementParameterDefinitionType.TriggerCount:
                    {
                        return ElementParameterTexts.TriggerCount_Text;
                    }
                case ElementParameterDefinitionType.Probability:
                    {
                        return ElementParameterTexts.Probability_Text;
                    }
                case ElementParameterDefinitionType.Condition:
                    {
                        return ElementParameterTexts.Condition_Text;
                    }
                case ElementParameterDefinitionType.FixedCost:
                    {
                        return ElementParameterTexts.FixedCost_Text;
                    }
                case ElementParameterDefinitionType.UnitCost:
                    {
                        return ElementParameterTexts.UnitCost_Text;
                    }
                case ElementParameterDefinitionType.Interruptible:
                    {
                        return ElementParameterTexts.Interruptible_Text;
                    }
                case ElementParameterDefinitionType.Priority:
                    {
                        return ElementParameterTexts.Priority_Text;
                    }
                case ElementParameterDefinitionType.Availability:
                    {
                        return ElementParameterTexts.Availability_Text;
                    }
                case ElementParameterDefinitionType.Quantity:
                    {
                        return ElementParameterTexts.Quantity_Text;
                    }
                case ElementParameterDefinitionType.Selection:
                    {
                        return ElementParameterTexts.Selection_Text;
                    }
                case ElementParameterDefinitionType.Role:
                    {
                        return ElementParameterTexts.Role_Text;
                    }
                // Reached for any value outside the listed kinds, including an integer cast to the
                // enum. The message includes the offending value.
                default:
                    {
                        throw new ArgumentException("Invalid element parameters type: " + paramDefType);
                    }
            }
        }

        /// <summary>
        /// Returns localized unit text only and does not depend on the parameter kind, so it can
        /// also label stand-alone time values.
        /// </summary>
        public string GetTimeUnitText(TimeUnit timeUnit)
        {
            switch (timeUnit)
            {
                case TimeUnit.ms:
                    return BaseTimeUnits.MillisecondsTimeUnit;
                case TimeUnit.s:
                    return BaseTimeUnits.SecondsTimeUnit;
                case TimeUnit.hour:
                    return BaseTimeUnits.HoursTimeUnit;
                case TimeUnit.day:
                    return BaseTimeUnits.DaysTimeUnit;
                case TimeUnit.year:
                    return BaseTimeUnits.YearsTimeUnit;
                // Every TimeUnit not matched above maps to minutes, so this method never throws.
                default:
                    return BaseTimeUnits.MinutesTimeUnit;
            }
        }

        /// <summary>
        /// Decides whether a label needs a unit. Only the three duration kinds can return non-empty
        /// text, and only when the value is not an Enumeration.
        /// </summary>
        private string GetUnit(ElementParameterDefinitionType paramDefType, ParameterValueType paramValueType, TimeUnit timeUnit)
        {
            switch (paramDefType)
            {
                case ElementParameterDefinitionType.WaitTime:
                case ElementParameterDefinitionType.ProcessingTime:
                case ElementParameterDefinitionType.InterTriggerTimer:
                    {
                        // For an Enumeration value the unit is suppressed even for these time
                        // kinds, so GetDisplayName returns the bare label.
                        if (paramValueType == ParameterValueType.Enumeration)
                        {
                            return string.Empty;
                        }
                        return GetTimeUnitText(timeUnit);
                    }
                // These kinds never get a unit, whatever the value type or time unit passed in.
                case ElementParameterDefinitionType.TransferTime:
                case ElementParameterDefinitionType.QueueTime:
                case ElementParameterDefinitionType.SetUpTime:
                case ElementParameterDefinitionType.ValidationTime:
                case ElementParameterDefinitionType.ReworkTime:
                case ElementParameterDefinitionType.TriggerCount:
                case ElementParameterDefinitionType.Probability:
                case ElementParameterDefinitionType.Condition:
                case ElementParameterDefinitionType.FixedCost:
                case ElementParameterDefinitionType.UnitCost:
                case ElementParameterDefinitionType.Interruptible:
                case ElementParameterDefinitionType.Priority:
                case ElementParameterDefinitionType.Availability:
                case ElementParameterDefinitionType.Quantity:
                case ElementParameterDefinitionType.Selection:
                case ElementParameterDefinitionType.Role:
                    {
                        return string.Empty;
                    }

            }
            // Reached only for kinds outside both case lists. GetDisplayName throws for those same
            // kinds, so this empty result never reaches a label.
            return string.Empty;
        }


    }
}
