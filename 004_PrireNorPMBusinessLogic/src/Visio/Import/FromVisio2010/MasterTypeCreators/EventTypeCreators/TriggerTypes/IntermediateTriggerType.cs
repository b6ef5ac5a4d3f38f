using System;
using System.Linq;
using MicrosoftVisio = Microsoft.Office.Interop.Visio;

namespace PrireNor.PM.BusinessLogic.Visio.Import.FromVisio2010.MasterTypeCreators.EventTypeCreators.TriggerTypes
{
    /// <summary>
    /// This class provides the BPM event type  associated to the visio shape
    /// </summary>
    static class IntermediateTriggerType
    {
        /// <summary>
        /// returns bpm event type
        /// </summary>
        #region Methods
        internal static string CreateTriggerType(MicrosoftVisio.Shape shape)
        {
            string formulaEventType = string.Empty;
            short cellIndex = 0;

            //ask for the trigger cell, if the user does not enter trigger type, do not generate trigger type cell
            if (shape.get_CellExists("Prop.BpmnTriggerOrResult", cellIndex) == -1)
            {
                // FormulaU gives the universal formula text, so the INDEX( search below works
                // regardless of the user's locale.
                formulaEventType = shape.Cells["Prop.BpmnTriggerOrResult"].FormulaU;
            }

            // return "Intermediate Event", if the formula does not contain a valid value
            if (!formulaEventType.Contains("INDEX("))
            {
                // A missing cell leaves the formula empty, which also ends up here and gives the
                // generic event.
                return "Intermediate Event";
            }

            //Necessary to capture 40 characters taking into account the structure INDEX(number,EVENTTYPES,0)
            formulaEventType = formulaEventType.Substring(formulaEventType.IndexOf("INDEX("), 40);
            //Takes the value 

            int cantidadCaracteres = formulaEventType.IndexOf(",") - 6;
            // The number sits between "INDEX(" (6 characters) and the first comma. For
            // "INDEX(3,EVENTTYPES,0)" the comma is at 7, so the length is 1 and the value is 3.
            // The 40-character Substring above throws if fewer than 40 characters follow INDEX(,
            // and a number outside the Int16 range or not numeric also throws.
            int intFormulaEventType = Convert.ToInt16(formulaEventType.Substring(6, cantidadCaracteres));



            // A value with no matching enum member falls to the default and gives the generic
            // event.
            switch ((BPMNGraphics.EventTypes)intFormulaEventType)
            {
                case BPMNGraphics.EventTypes.Immediate:
                    // Immediate leaves the switch and reaches the generic return after it.
                    break;
                case BPMNGraphics.EventTypes.Message:

                    return "Intermediate Message Event";

                case BPMNGraphics.EventTypes.Timer:

                    return "Intermediate Timer Event";

                case BPMNGraphics.EventTypes.Error:

                    return "Intermediate Error Event";
                case BPMNGraphics.EventTypes.Cancel:

                    return "Intermediate Cancel Event";

                case BPMNGraphics.EventTypes.Compensation:

                    return "Intermediate Compensation Event";

                case BPMNGraphics.EventTypes.Conditional:

                    return "Intermediate Conditional Event";
                case BPMNGraphics.EventTypes.Link:

                    return "Intermediate Link Event";
                case BPMNGraphics.EventTypes.Signal:

                    return "Intermediate Signal Event";
                case BPMNGraphics.EventTypes.Multiple:

                    return "Intermediate Multiple Event";
                default:
                    return "Intermediate Event";
            }

            // Reached only from the Immediate case.
            return "Intermediate Event";
        }

        /// <summary>
        /// Works like CreateTriggerType, but only Message, Compensation, Link, Signal and Multiple
        /// map to a throwing type. Every other value gives the generic throwing event.
        /// </summary>
        internal static string CreateThrowTriggerType(MicrosoftVisio.Shape shape)
        {
            string formulaEventType = string.Empty;
            short cellIndex = 0;

            //ask for the trigger cell, if the user does not enter trigger type, do not generate trigger type cell
            if (shape.get_CellExists("Prop.BpmnTriggerOrResult", cellIndex) == -1)
            {
                formulaEventType = shape.Cells["Prop.BpmnTriggerOrResult"].FormulaU;
            }

            // return "Intermediate Event", if the formula does not contain a valid value
            if (!formulaEventType.Contains("INDEX("))
            {
                return "Intermediate (Throwing) Event";
            }

            //Necessary to capture 40 characters taking into account the structure INDEX(number,EVENTTYPES,0)
            formulaEventType = formulaEventType.Substring(formulaEventType.IndexOf("INDEX("), 40);
            //Takes the value 

            int cantidadCaracteres = formulaEventType.IndexOf(",") - 6;
            // Parsed the same way as in CreateTriggerType, with the same length and format limits.
            int intFormulaEventType = Convert.ToInt16(formulaEventType.Substring(6, cantidadCaracteres));



            switch ((BPMNGraphics.EventTypes)intFormulaEventType)
            {
                case BPMNGraphics.EventTypes.Immediate:
                    break;
                case BPMNGraphics.EventTypes.Message:

                    return "Intermediate (Throwing) Message Event";

                case BPMNGraphics.EventTypes.Timer:
                    // Timer, Error, Cancel and Conditional break out of the switch and get the
                    // generic throwing event.
                    break;

                case BPMNGraphics.EventTypes.Error:
                    break;

                case BPMNGraphics.EventTypes.Cancel:
                    break;
                case BPMNGraphics.EventTypes.Compensation:
                    return "Intermediate (Throwing) Compensation Event";

                case BPMNGraphics.EventTypes.Conditional:

                    break;
                case BPMNGraphics.EventTypes.Link:

                    return "Intermediate (Throwing) Link Event";
                case BPMNGraphics.EventTypes.Signal:

                    return "Intermediate (Throwing) Signal Event";
                case BPMNGraphics.EventTypes.Multiple:

                    return "Intermediate (Throwing) Multiple Event";
                default:
                    return "Intermediate (Throwing) Event";

            }

            // Reached from every case that breaks instead of returning.
            return "Intermediate (Throwing) Event";
        }

        #endregion

    }
}
