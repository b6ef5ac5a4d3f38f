/*
 * Turns simulation result property names, time spans and time units into localized display text
 * taken from the rsmSim resources, and works out which element result properties each simulation
 * level offers. GetResultPropertyNames asks GetResultProperties for a bit mask, in which each
 * level adds flags on top of the level below it, and then lists the name of each flag found in
 * that mask. IsTimeElementResultProperty checks a name against a separate, non-flag enum of the
 * time-related properties. The class keeps no state, so its methods can be called in any order and
 * on any instance.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PrireNor.Commons.DependencyInjection;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using rsmSim = PrireNor.PM.Resources.Simulation;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.Common.UILogic
{
    [DefaultInterfaceImplementation(LifetimeScope=LifetimeScopeType.Transient)]
    class ResultPropertiesUtil : IResultPropertiesUtil
    {
        #region Enums
        /// <summary>
        /// Only the member names matter here, since IsTimeElementResultProperty parses names
        /// against this enum; it holds the time members of ElementResultProps without the token
        /// counts and the fixed cost.
        /// </summary>
        enum TimeElementResultProps
        {
            MinimumTime,
            MaximumTime,
            AverageTime,
            TotalTime,
            MinimumTimeWaitingForResource,
            MaximumTimeWaitingForResource,
            AverageTimeWaitingForResource,
            StandardDeviationTimeWaitingForResource,
            TotalTimeWaitingForResource
        }

        /// <summary>
        /// Each member is its own power of two, so the levels can be joined with OR and tested with
        /// AND; a new member needs the next free bit (4096), or it would overlap an existing one.
        /// </summary>
        [Flags]
        enum ElementResultProps
        {
            NumberOfTokensCompleted = 1,
            NumberOfTokensStarted = 2,
            MinimumTime = 4,
            MaximumTime = 8,
            AverageTime = 16,
            TotalTime = 32,
            MinimumTimeWaitingForResource = 64,
            MaximumTimeWaitingForResource = 128,
            AverageTimeWaitingForResource = 256,
            StandardDeviationTimeWaitingForResource = 512,
            TotalTimeWaitingForResource = 1024,
            TotalFixedCost = 2048
        }
        #endregion

        #region IResultPropertiesUtil Members

        /// <summary>
        /// Checks whether <paramref name="propertyName"/> is a time element result property name
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public bool IsTimeElementResultProperty(string propertyName)
        {
            TimeElementResultProps value;
            // The match is by member name and is case-sensitive, so "averagetime" gives false;
            // null or empty input also gives false.
            return Enum.TryParse<TimeElementResultProps>(propertyName, out value);
        }

        /// <summary>
        /// Returns localized name of result property
        /// </summary>
        /// <param name="propertyName">result property name</param>
        /// <returns>localized name, or <paramref name="propertyName"/> if it cannot be localized</returns>
        public string GetPropertyText(string propertyName)
        {
            // Matching is exact and case-sensitive; any other name, null included, falls to the
            // default branch and comes back unchanged, so callers can pass column names that have
            // no localized text.
            switch (propertyName)
            {
                case "AverageTime":
                    return rsmSim.ResultTexts.AverageTime;
                case "AverageTimeBusy":
                    return rsmSim.ResultTexts.AverageTimeBusy;
                case "AverageTimeWaitingForResource":
                    return rsmSim.ResultTexts.AverageTimeWaitingForResource;
                case "DegreeOfUtilisation":
                    return rsmSim.ResultTexts.DegreeOfUtilisation;
                case "ElementDisplayName":
                    return rsmSim.ResultTexts.ElementDisplayName;
                case "ElementTypeDisplayName":
                    return rsmSim.ResultTexts.ElementTypeDisplayName;
                case "EndEvent":
                    return rsmSim.ResultTexts.EndEvent;
                case "Gateway":
                    return rsmSim.ResultTexts.Gateway;
                case "IntermediateEvent":
                    return rsmSim.ResultTexts.IntermediateEvent;
                case "MaximumTime":
                    return rsmSim.ResultTexts.MaximumTime;
                case "MaximumTimeBusy":
                    return rsmSim.ResultTexts.MaximumTimeBusy;
                case "MaximumTimeWaitingForResource":
                    return rsmSim.ResultTexts.MaximumTimeWaitingForResource;
                case "MinimumTime":
                    return rsmSim.ResultTexts.MinimumTime;
                case "MinimumTimeBusy":
                    return rsmSim.ResultTexts.MinimumTimeBusy;
                case "MinimumTimeWaitingForResource":
                    return rsmSim.ResultTexts.MinimumTimeWaitingForResource;
                case "NumberOfTokensCompleted":
                    return rsmSim.ResultTexts.NumberOfTokensCompleted;
                case "NumberOfTokensStarted":
                    return rsmSim.ResultTexts.NumberOfTokensStarted;
                case "Process":
                    return rsmSim.ResultTexts.Process;
                case "ResourceName":
                    return rsmSim.ResultTexts.ResourceName;
                case "StandardDeviationTimeWaitingForResource":
                    return rsmSim.ResultTexts.StandardDeviationTimeWaitingForResource;
                case "StartEvent":
                    return rsmSim.ResultTexts.StartEvent;
                case "Task":
                    return rsmSim.ResultTexts.Task;
                case "TotalFixedCost":
                    return rsmSim.ResultTexts.TotalFixedCost;
                case "TotalTime":
                    return rsmSim.ResultTexts.TotalTime;
                case "TotalTimeBusy":
                    return rsmSim.ResultTexts.TotalTimeBusy;
                case "TotalTimeWaitingForResource":
                    return rsmSim.ResultTexts.TotalTimeWaitingForResource;
                case "TotalUnitCost":
                    return rsmSim.ResultTexts.TotalUnitCost;
                default:
                    return propertyName;
            }

        }

        /// <summary>
        /// Converts time span to a readable string
        /// </summary>
        /// <param name="span"></param>
        /// <returns></returns>
        public string GetTimeSpanString(TimeSpan span)
        {
            // A part is written only when the absolute value of that component (from Duration) is
            // above zero, but the number printed is the span's own component. Milliseconds are
            // dropped, and days are not capped. The day, hour and minute parts each end in a space
            // and the seconds part does not. Example: 1 day 2 h 0 min 5 s gives "1d 2h 5s" (taking
            // those as the abbreviations), with the minutes part skipped.
            string text = string.Format("{0}{1}{2}{3}", span.Duration().Days > 0 ? string.Format("{0:0}{1} ", span.Days, rsmSim.BaseTimeUnits.Day_Abbr) : "",
                                                        span.Duration().Hours > 0 ? string.Format("{0:0}{1} ", span.Hours, rsmSim.BaseTimeUnits.Hours_Abbr) : "",
                                                        span.Duration().Minutes > 0 ? string.Format("{0:0}{1} ", span.Minutes, rsmSim.BaseTimeUnits.Minutes_Abbr) : "",
                                                        span.Duration().Seconds > 0 ? string.Format("{0:0}{1}", span.Seconds, rsmSim.BaseTimeUnits.Seconds_Abbr) : "");
                      
            // Removes the space left at the end when the seconds part is empty, e.g. "2h " becomes
            // "2h".
            if (text.EndsWith(" ")) text = text.Substring(0, text.Length - 1);

            // Text is empty when days, hours, minutes and seconds are all zero, e.g. TimeSpan.Zero
            // or 500 ms, which then shows "0" and the seconds abbreviation with a space between
            // them, unlike the other parts.
            if (string.IsNullOrEmpty(text)) text = string.Format("0 {0}", rsmSim.BaseTimeUnits.Seconds_Abbr);

            return text;   
        }


        /// <summary>
        /// Returns abbreviation of given time unit
        /// </summary>
        /// <param name="timeUnit"></param>
        /// <returns></returns>
        public string GetTimeUnitAbbreviations(TimeUnit timeUnit)
        {
            // Each of the six known units maps to its resource abbreviation. Any other value
            // returns an empty string rather than throwing.
            switch (timeUnit)
            {
                case TimeUnit.min:
                    return rsmSim.BaseTimeUnits.Minutes_Abbr;
                case TimeUnit.ms:
                    return rsmSim.BaseTimeUnits.Milliseconds_Abbr;
                case TimeUnit.s:
                    return rsmSim.BaseTimeUnits.Seconds_Abbr;
                case TimeUnit.hour:
                    return rsmSim.BaseTimeUnits.Hours_Abbr;
                case TimeUnit.day:
                    return rsmSim.BaseTimeUnits.Day_Abbr;
                case TimeUnit.year:
                    return rsmSim.BaseTimeUnits.Years_Abbr;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns default name of given time unit
        /// </summary>
        /// <param name="timeUnit"></param>
        /// <returns></returns>
        public string GetTimeUnitTexts(TimeUnit timeUnit)
        {
            // Same six cases as GetTimeUnitAbbreviations but with full names; note the day case
            // uses Days here and Day_Abbr there. Any other value returns an empty string.
            switch (timeUnit)
            {
                case TimeUnit.min:
                    return rsmSim.BaseTimeUnits.Minutes;
                case TimeUnit.ms:
                    return rsmSim.BaseTimeUnits.Milliseconds;
                case TimeUnit.s:
                    return rsmSim.BaseTimeUnits.Seconds;
                case TimeUnit.hour:
                    return rsmSim.BaseTimeUnits.Hours;
                case TimeUnit.day:
                    return rsmSim.BaseTimeUnits.Days;
                case TimeUnit.year:
                    return rsmSim.BaseTimeUnits.Years;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns a collection of element result property names
        /// </summary>
        /// <param name="simulationLevel"></param>
        /// <returns></returns>
        public List<string> GetResultPropertyNames(SimulationLevel simulationLevel)
        {
            // An unsupported level throws ArgumentException from GetResultProperties before any
            // list is built. Example: Resource gives mask 1, so the result is just
            // NumberOfTokensCompleted; Agent gives 1|2|4|8|16|32 = 63, so the result has six
            // names.
            var resultProperties = GetResultProperties(simulationLevel);
            var propertyNames = new List<string>();
            // Enum.GetValues returns members sorted by their underlying value, so the list follows
            // bit order rather than the order of the OR chains below;
            // MinimumTimeWaitingForResource (64) therefore comes before
            // MaximumTimeWaitingForResource (128).
            foreach (ElementResultProps value in Enum.GetValues(typeof(ElementResultProps)))
            {
                // Requires every bit of the member to be set in the mask; with single-bit members
                // this is the same as any overlap, but it would exclude a member with several bits
                // if only some of them were set.
                if ((resultProperties & value) == value)
                {
                    propertyNames.Add(value.ToString());
                }                
            }

            return propertyNames;
        }

        #endregion

        /// <summary>
        /// Returns the element result properties available at the given simulation level
        /// </summary>
        /// <param name="simulationLevel"></param>
        /// <returns></returns>
        ElementResultProps GetResultProperties(SimulationLevel simulationLevel)
        {
            // The levels build on each other by recursion: Agent takes Resource's flags and adds
            // five more, and Simulation and Baseline both take Agent's 63 and add bits 64 through
            // 2048, giving 4095, which is all twelve flags.
            switch (simulationLevel)
            {
                case SimulationLevel.Resource:
                    return ElementResultProps.NumberOfTokensCompleted;
                case SimulationLevel.Agent:
                    return GetResultProperties(SimulationLevel.Resource) 
                            | ElementResultProps.NumberOfTokensStarted
                            | ElementResultProps.MinimumTime
                            | ElementResultProps.MaximumTime
                            | ElementResultProps.AverageTime
                            | ElementResultProps.TotalTime;
                case SimulationLevel.Simulation:
                case SimulationLevel.Baseline:
                    return GetResultProperties(SimulationLevel.Agent)
                            | ElementResultProps.MaximumTimeWaitingForResource
                            | ElementResultProps.MinimumTimeWaitingForResource
                            | ElementResultProps.AverageTimeWaitingForResource
                            | ElementResultProps.StandardDeviationTimeWaitingForResource
                            | ElementResultProps.TotalTimeWaitingForResource
                            | ElementResultProps.TotalFixedCost;
                default:
                    throw new ArgumentException("Not supported simulation level : " + simulationLevel.ToString());
            }            
        }
    }
}
