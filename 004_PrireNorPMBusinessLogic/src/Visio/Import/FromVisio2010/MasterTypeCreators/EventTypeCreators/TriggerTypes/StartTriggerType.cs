/*
 * Maps a Visio start event shape to a start event type name by reading the number after INDEX( in
 * the formula of its Prop.BpmnTriggerOrResult cell.
 */
using System;
using System.Linq;
using Microsoft.Office.Interop.Visio;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.BusinessLogic.Visio.Import.FromVisio2010.MasterTypeCreators.EventTypeCreators.TriggerTypes
{
    internal static class StartTriggerType
    {

        internal static string CreateTriggerType(Shape shape)
        {
            string bpmnTriggerOrResult = string.Empty;
            short section = (short)0x0;
            // When the cell is absent, the formula stays empty and falls to the plain Start Event
            // below.
            if (shape.CellExists["Prop.BpmnTriggerOrResult", section] == -1)
            {
                bpmnTriggerOrResult = shape.Cells["Prop.BpmnTriggerOrResult"].FormulaU;
            }

            if (!bpmnTriggerOrResult.Contains("INDEX("))
            {
                return "Start Event";
            }
            // The number is the text between INDEX( and the first comma after it. For example,
            // INDEX(2,...) gives len 1 and Substring(6, 1) = "2", which maps to Start Timer Event.
            bpmnTriggerOrResult = bpmnTriggerOrResult.Substring(bpmnTriggerOrResult.IndexOf("INDEX("), 40);
            int len = bpmnTriggerOrResult.IndexOf(",") - "INDEX(".Length;
            int iLen = "INDEX(".Length;
            int intBpmnTriggerOrResult = Convert.ToInt16(bpmnTriggerOrResult.Substring(iLen, len));
            // Numbers without a specific name here, and any number outside 0 to 10, map to the
            // plain Start Event.
            switch (intBpmnTriggerOrResult)
            {
                case 0:
                    return "Start Event";
                case 1:
                    return "Start Message Event";
                case 2:
                    return "Start Timer Event";
                case 3:                    
                    return "Start Event";
                case 4:
                    return "Start Event";
                case 5:
                    return "Start Event";
                case 6:
                    return "Start Conditional Event";
                case 7:
                    return "Start Event";
                case 8:
                    return "Start Signal Event";
                case 9:
                    return "Start Event";
                case 10:
                    return "Start Multiple Event";
                default:
                    return "Start Event";
            }

        }
    }
}
