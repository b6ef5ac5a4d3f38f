/*
 * Maps process-model enumerations to display text, and timer units to short storage codes. The
 * BPMN20 Implementation and AdHocOrdering values, and the BPMN (not BPMN20) MI_FlowCondition and
 * ConditionType values, read their text from General.EnumerationStrings, while timer units read
 * theirs from General.PropertiesStrings. Every switch falls back to ToString when no case matches.
 * The nested ComboTimerCycle enum ties three methods together: GetTimerCycle gives its label,
 * GetValueTimerCycle gives its two-letter code, and GetTimerCycleFromString reads a code back,
 * defaulting to Seconds. GetExtendedAttributeTypeName resolves template field types first through
 * fixed cases, then through a resource key built from the member name.
 */
using PrireNor.PM.Resources.General;

namespace PrireNor.PM.Resources
{
    /// <summary>
    /// Class to handle strings for processmaker Enumerations.
    /// </summary>
    public class EnumStrings
    {
        /// <summary>
        /// Returns the 'Implementation' enumeration strings.
        /// </summary>
        /// <param name="implementation">'PrireNor.PM.BusinessEntities.BPMN20.Implementation' object</param>
        /// <returns>'Implementation' enumeration strings</returns>
        public static string GetImplementation(
            PrireNor.PM.BusinessEntities.BPMN20.Implementation implementation)
        {
            // This takes the enum rather than text, so unlike BPMN20EnumStrings.GetImplementation
            // it needs no upper-casing or "##" handling; the resource keys it returns are the
            // same.
            switch (implementation)
            {
                case PrireNor.PM.BusinessEntities.BPMN20.Implementation.Other:
                    return PrireNor.PM.Resources.General.EnumerationStrings.Implementation_Other;
                case PrireNor.PM.BusinessEntities.BPMN20.Implementation.Unspecified:
                    return PrireNor.PM.Resources.General.EnumerationStrings.Implementation_Unspecified;
                case PrireNor.PM.BusinessEntities.BPMN20.Implementation.WebService:
                    return PrireNor.PM.Resources.General.EnumerationStrings.Implementation_WebService;

            }
            // A value with no case, either an unlisted member or an undefined number, is shown by
            // its member name or numeric text.
            return implementation.ToString();
        }

        /// <summary>
        /// Returns the 'AdHocOrdering' enumeration strings.
        /// </summary>
        /// <param name="ordering">'PrireNor.PM.BusinessEntities.BPMN20.AdHocOrdering' object</param>
        /// <returns>'AdHocOrdering' enumeration strings</returns>
        public static string GetAdHocOrdering(
            PrireNor.PM.BusinessEntities.BPMN20.AdHocOrdering ordering)
        {
            switch (ordering)
            {
                case PrireNor.PM.BusinessEntities.BPMN20.AdHocOrdering.Parallel:
                    return PrireNor.PM.Resources.General.EnumerationStrings.AdHocOrdering_Parallel;
                case PrireNor.PM.BusinessEntities.BPMN20.AdHocOrdering.Sequential:
                    return PrireNor.PM.Resources.General.EnumerationStrings.AdHocOrdering_Sequential;
            }
            return ordering.ToString();
        }

        /// <summary>
        /// Returns the 'MI_FLOWCONDITION' enumeration strings.
        /// </summary>
        /// <param name="condition">'PrireNor.PM.BusinessEntities.BPMN.MI_FlowCondition' object</param>
        /// <returns>'MI_FlowCondition' enumeration strings</returns>
        public static string GetFlowCondition(
            PrireNor.PM.BusinessEntities.BPMN.MI_FlowCondition condition)
        {
            // This overload takes MI_FlowCondition from the BPMN namespace, not BPMN20. Its cases
            // are in a different order from BPMN20EnumStrings.GetFlowCondition, but each member
            // maps to the same MIFlowCondition_ key.
            switch(condition)
            {
                case PrireNor.PM.BusinessEntities.BPMN.MI_FlowCondition.All:
                    return PrireNor.PM.Resources.General.EnumerationStrings.MIFlowCondition_All;
                case PrireNor.PM.BusinessEntities.BPMN.MI_FlowCondition.Complex:
                    return PrireNor.PM.Resources.General.EnumerationStrings.MIFlowCondition_Complex;
                case PrireNor.PM.BusinessEntities.BPMN.MI_FlowCondition.None:
                    return PrireNor.PM.Resources.General.EnumerationStrings.MIFlowCondition_None;
                case PrireNor.PM.BusinessEntities.BPMN.MI_FlowCondition.One:
                    return PrireNor.PM.Resources.General.EnumerationStrings.MIFlowCondition_One;

            }
            return condition.ToString();
        }

        /// <summary>
        /// Returns the 'ConditionType' enumeration strings.
        /// </summary>
        /// <param name="type">'PrireNor.PM.BusinessEntities.BPMN.ConditionType' object</param>
        /// <returns>'ConditionType' enumeration strings</returns>
        public static string GetConditionType(
            PrireNor.PM.BusinessEntities.BPMN.ConditionType type)
        {
            // BPMN.ConditionType needs its own switch because it is a different type from
            // BPMN20.ConditionType, even though its three cases use the same ConditionType_ keys.
            switch (type)
            {
                case PrireNor.PM.BusinessEntities.BPMN.ConditionType.Default:
                    return PrireNor.PM.Resources.General.EnumerationStrings.ConditionType_Default;
                case PrireNor.PM.BusinessEntities.BPMN.ConditionType.Expression:
                    return PrireNor.PM.Resources.General.EnumerationStrings.ConditionType_Expression;
                case PrireNor.PM.BusinessEntities.BPMN.ConditionType.None:
                    return PrireNor.PM.Resources.General.EnumerationStrings.ConditionType_None;
            }
            return type.ToString();
        }

        /// <summary>
        /// Returns the 'Timer Cycle' enumeration strings.
        /// </summary>
        /// <param name="eType">'ComboTimerCycle' object</param>
        /// <returns>'ComboTimerCycle' enumeration strings</returns>
        public static string GetTimerCycle(ComboTimerCycle eType)
        {
            // Timer unit labels come from PropertiesStrings, not from EnumerationStrings like the
            // other methods here.
            switch (eType)
            {
                case ComboTimerCycle.Days:
                    return General.PropertiesStrings.TimerCycle_Days;
                case ComboTimerCycle.Hours:
                    return General.PropertiesStrings.TimerCycle_Hours;
                case ComboTimerCycle.Minutes:
                    return General.PropertiesStrings.TimerCycle_Minutes;
                case ComboTimerCycle.Months:
                    return General.PropertiesStrings.TimerCycle_Months;
                case ComboTimerCycle.Seconds:
                    return General.PropertiesStrings.TimerCycle_Seconds;
                case ComboTimerCycle.Years:
                    return General.PropertiesStrings.TimerCycle_Years;
            }
            // Only a number cast to ComboTimerCycle outside 0 to 5 reaches this, since all six
            // members have cases; for example, (ComboTimerCycle)8 returns "8".
            return eType.ToString();
        }

        /// <summary>
        /// These are the timer units offered in a selection list. With no explicit values, the
        /// members are numbered 0 (Seconds) to 5 (Years) in declaration order, so
        /// default(ComboTimerCycle) is Seconds. Reordering them changes those numbers for any code
        /// that stores or casts them.
        /// </summary>
        public enum ComboTimerCycle
        {
            Seconds,
            Minutes,
            Hours,
            Days,
            Months,
            Years
        }

       
        /// <summary>
        /// Returns the 'Timer Cycle' enumeration value codes.
        /// </summary>
        /// <param name="eType">'ComboTimerCycle' object</param>
        /// <returns>'ComboTimerCycle' value code</returns>
        public static string GetValueTimerCycle(ComboTimerCycle eType)
        {
            // Each unit gets a distinct two-letter code that GetTimerCycleFromString maps back, so
            // any member's code reads back as the same member. Note that "MI" is minutes and "MO"
            // is months.
            switch (eType)
            {
                case ComboTimerCycle.Days:
                    return "DD";
                case ComboTimerCycle.Hours:
                    return "HH";
                case ComboTimerCycle.Minutes:
                    return "MI";
                case ComboTimerCycle.Months:
                    return "MO";
                case ComboTimerCycle.Seconds:
                    return "SS";
                case ComboTimerCycle.Years:
                    return "YY";
            }
            // Only an undefined number reaches this. Its numeric text, such as "8", is not a code
            // GetTimerCycleFromString knows, so it reads back as Seconds.
            return eType.ToString();
        }

        /// <summary>
        /// Returns the 'Timer Cycle' enumeration from its corresponding value.
        /// </summary>
        /// <param name="eType">'ComboTimerCycle' value code</param>
        /// <returns>'ComboTimerCycle' enumeration</returns>
        public static ComboTimerCycle GetTimerCycleFromString(string eType)
        {
            // Matching is exact and case-sensitive, so "dd" or " DD" match no case. A null string
            // also matches none of the case labels and reaches the fallback instead of throwing.
            switch (eType)
            {
                case "DD":
                    return ComboTimerCycle.Days;
                case "HH":
                    return ComboTimerCycle.Hours;
                case "MI":
                    return ComboTimerCycle.Minutes;
                case "MO":
                    return ComboTimerCycle.Months;
                case "SS":
                    return ComboTimerCycle.Seconds;
                case "YY":
                    return ComboTimerCycle.Years;                
            }
            // Any unknown, empty or null code yields Seconds, the same member as
            // default(ComboTimerCycle), so callers cannot tell a bad code from a stored "SS".
            return ComboTimerCycle.Seconds;
        }       

        /// <summary>
        /// Localized name of a template field type: a case here, or a TemplateFieldType_<member>
        /// text in EnumerationStrings.
        /// </summary>
        public static string GetExtendedAttributeTypeName(PrireNor.PM.BusinessEntities.Documentation.ExtendedAttributeType eType)
        {
            // LongText and Text map to keys named TextArea and TextBox rather than their member
            // names, so they need explicit cases. The remaining cases here use
            // TemplateFieldType_<member> keys, the same names the lookup below would build.
            switch (eType)
            {
                case PrireNor.PM.BusinessEntities.Documentation.ExtendedAttributeType.LongText:
                    return PrireNor.PM.Resources.General.EnumerationStrings.TemplateFieldType_TextArea;
                case PrireNor.PM.BusinessEntities.Documentation.ExtendedAttributeType.Text:
                    return PrireNor.PM.Resources.General.EnumerationStrings.TemplateFieldType_TextBox;
                case PrireNor.PM.BusinessEntities.Documentation.ExtendedAttributeType.Image:
                    return PrireNor.PM.Resources.General.EnumerationStrings.TemplateFieldType_Image;
                case PrireNor.PM.BusinessEntities.Documentation.ExtendedAttributeType.Number:
                    return PrireNor.PM.Resources.General.EnumerationStrings.TemplateFieldType_Number;
                case PrireNor.PM.BusinessEntities.Documentation.ExtendedAttributeType.Date:
                    return PrireNor.PM.Resources.General.EnumerationStrings.TemplateFieldType_Date;
                case PrireNor.PM.BusinessEntities.Documentation.ExtendedAttributeType.Combo:
                    return PrireNor.PM.Resources.General.EnumerationStrings.TemplateFieldType_Combo;
                case PrireNor.PM.BusinessEntities.Documentation.ExtendedAttributeType.Check:
                    return PrireNor.PM.Resources.General.EnumerationStrings.TemplateFieldType_Check;
                case PrireNor.PM.BusinessEntities.Documentation.ExtendedAttributeType.Radio:
                    return PrireNor.PM.Resources.General.EnumerationStrings.TemplateFieldType_Radio;
                case PrireNor.PM.BusinessEntities.Documentation.ExtendedAttributeType.FileEmbedded:
                    return PrireNor.PM.Resources.General.EnumerationStrings.TemplateFieldType_FileEmbedded;
                case PrireNor.PM.BusinessEntities.Documentation.ExtendedAttributeType.FileLinked:
                    return PrireNor.PM.Resources.General.EnumerationStrings.TemplateFieldType_FileLinked;
                case PrireNor.PM.BusinessEntities.Documentation.ExtendedAttributeType.Link:
                    return PrireNor.PM.Resources.General.EnumerationStrings.TemplateFieldType_Link;
                case PrireNor.PM.BusinessEntities.Documentation.ExtendedAttributeType.Table:
                    return PrireNor.PM.Resources.General.EnumerationStrings.TemplateFieldType_Table;
            }
            // The other field types take their text from the resource named after the member
            // (TemplateFieldType_<member>); one with no such text is displayed by its raw member name.
            return PrireNor.PM.Resources.General.EnumerationStrings.ResourceManager.GetString("TemplateFieldType_" + eType, PrireNor.PM.Resources.General.EnumerationStrings.Culture) ?? eType.ToString();
        }

    }
}
