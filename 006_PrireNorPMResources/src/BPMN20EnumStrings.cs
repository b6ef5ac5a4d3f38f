/*
 * Turns BPMN 2.0 enumeration values from the BPMN20 business entities into display text held in
 * the General.EnumerationStrings resources. Each method is static and stands alone. A switch picks
 * the resource property for each known value, and a value with no case falls back to its own
 * ToString text. GetImplementation is the only method that takes text rather than an enum, and it
 * matches that text regardless of case, with or without a leading "##".
 */
using System;
using PrireNor.PM.Resources.General;
using PrireNor.PM.BusinessEntities.BPMN20;


namespace PrireNor.PM.Resources
{
    /// <summary>
    /// Class to handle strings for Bpmn20 Enumerations.
    /// </summary>
    public class BPMN20EnumStrings
    {
        /// <summary>
        /// Returns the 'Implementation' enumeration strings.
        /// </summary>
        /// <param name="implementation">'Implementation' value as text</param>
        /// <returns>'Implementation' enumeration strings</returns>
        public static string GetImplementation(string implementation)
        {
            // The text is upper-cased before matching, so "##webService", "WebService" and
            // "webservice" all reach the same case. A null argument throws NullReferenceException
            // here, because ToUpper is called on it.
            switch (implementation.ToUpper())
            {
                // Each value is accepted both with the "##" prefix and without it. For example,
                // "##Other" upper-cases to "##OTHER" and returns Implementation_Other.
                case "##OTHER":
                case "OTHER":
                    return General.EnumerationStrings.Implementation_Other;
                case "##UNSPECIFIED":
                case "UNSPECIFIED":
                    return General.EnumerationStrings.Implementation_Unspecified;
                case "##WEBSERVICE":
                case "WEBSERVICE":
                    return General.EnumerationStrings.Implementation_WebService;
            }
            // Unrecognized text comes back exactly as it was passed, not upper-cased, since
            // ToString on a string returns the same text; "Custom" stays "Custom".
            return implementation.ToString();
        }

        /// <summary>
        /// Returns the 'ConditionType' enumeration strings.
        /// </summary>
        /// <param name="type">'PrireNor.PM.BusinessEntities.BPMN20.ConditionType' object</param>
        /// <returns>'ConditionType' enumeration strings</returns>
        public static string GetConditionType(
            PrireNor.PM.BusinessEntities.BPMN20.ConditionType type)
        {
            // A member without a case, or a number cast to ConditionType that names no member,
            // leaves the switch and reaches the ToString fallback below.
            switch (type)
            {
                case PrireNor.PM.BusinessEntities.BPMN20.ConditionType.Default:
                    return( General.EnumerationStrings.ConditionType_Default);
                case PrireNor.PM.BusinessEntities.BPMN20.ConditionType.Expression:
                    return (General.EnumerationStrings.ConditionType_Expression);
                case PrireNor.PM.BusinessEntities.BPMN20.ConditionType.None:
                    return (General.EnumerationStrings.ConditionType_None);
            }
            // The fallback gives the member name, or the bare number for a value that names no
            // member.
            return type.ToString();
        }

        /// <summary>
        /// Returns the 'TestTime' enumeration strings.
        /// </summary>
        /// <param name="testTime">'PrireNor.PM.BusinessEntities.BPMN20.TestTime' object</param>
        /// <returns>'TestTime' enumeration strings</returns>
        public static string GetTestTime(
            PrireNor.PM.BusinessEntities.BPMN20.TestTime testTime)
        {
            // Only After and Before have resource text; any other value is shown by its name or
            // number.
            switch(testTime)
            {
                case PrireNor.PM.BusinessEntities.BPMN20.TestTime.After:
                    return (General.EnumerationStrings.TestTime_After);
                case PrireNor.PM.BusinessEntities.BPMN20.TestTime.Before:
                    return (General.EnumerationStrings.TestTime_Before);
            }
            return testTime.ToString();
        }

        /// <summary>
        /// Returns the 'MIFlowCondition' enumeration strings.
        /// </summary>
        /// <param name="condition">'PrireNor.PM.BusinessEntities.BPMN20.MultiInstanceFlowCondition' object</param>
        /// <returns>'MultiInstanceFlowCondition' enumeration strings</returns>
        public static string GetFlowCondition(PrireNor.PM.BusinessEntities.BPMN20.MultiInstanceFlowCondition condition)
        {
            // The four listed conditions map to MIFlowCondition_ keys, the same keys
            // EnumStrings.GetFlowCondition uses for the BPMN namespace's MI_FlowCondition enum.
            switch(condition)
            {
                case PrireNor.PM.BusinessEntities.BPMN20.MultiInstanceFlowCondition.None:
                    return General.EnumerationStrings.MIFlowCondition_None;
                case PrireNor.PM.BusinessEntities.BPMN20.MultiInstanceFlowCondition.One:
                    return General.EnumerationStrings.MIFlowCondition_One;
                case PrireNor.PM.BusinessEntities.BPMN20.MultiInstanceFlowCondition.All:
                    return General.EnumerationStrings.MIFlowCondition_All;
                case PrireNor.PM.BusinessEntities.BPMN20.MultiInstanceFlowCondition.Complex:
                    return General.EnumerationStrings.MIFlowCondition_Complex;
            }
            return condition.ToString();
        }

        /// <summary>
        /// Returns the 'MI_Ordering' enumeration strings.
        /// </summary>
        /// <param name="ordering">'PrireNor.PM.BusinessEntities.BPMN20.MI_Ordering' object</param>
        /// <returns>'MI_Ordering' enumeration strings</returns>
        public static string GetMIOrdering(PrireNor.PM.BusinessEntities.BPMN20.MI_Ordering ordering)
        {
            // A value outside the two listed members falls back to its ToString text below.
            switch(ordering)
            {
                case  PrireNor.PM.BusinessEntities.BPMN20.MI_Ordering.Parallel:
                    return General.EnumerationStrings.MIOrdering_Parallel;
                case PrireNor.PM.BusinessEntities.BPMN20.MI_Ordering.Sequential:
                    return General.EnumerationStrings.AdHocOrdering_Sequential;
            }
            return ordering.ToString();
        }

        /// <summary>
        /// Returns the 'AdHocOrdering' enumeration strings.
        /// </summary>
        /// <param name="ordering">'PrireNor.PM.BusinessEntities.BPMN20.AdHocOrdering' object</param>
        /// <returns>'AdHocOrdering' enumeration strings</returns>
        public static string GetAdHocOrdering(PrireNor.PM.BusinessEntities.BPMN20.AdHocOrdering ordering)
        {
            // This returns the same keys as EnumStrings.GetAdHocOrdering, which takes the same
            // BPMN20.AdHocOrdering type, so both give identical text for a given value.
            switch(ordering)
            {
                case PrireNor.PM.BusinessEntities.BPMN20.AdHocOrdering.Parallel:
                    return General.EnumerationStrings.AdHocOrdering_Parallel;
                case PrireNor.PM.BusinessEntities.BPMN20.AdHocOrdering.Sequential:
                    return General.EnumerationStrings.AdHocOrdering_Sequential;
            }
            return ordering.ToString();
        }
    }
}
