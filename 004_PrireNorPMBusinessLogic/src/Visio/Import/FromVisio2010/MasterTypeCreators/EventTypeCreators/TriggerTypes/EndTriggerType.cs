using System;
using Microsoft.Office.Interop.Visio;

namespace PrireNor.PM.BusinessLogic.Visio.Import.FromVisio2010.MasterTypeCreators.EventTypeCreators.TriggerTypes
{
    /// <summary>
    /// The master name of an end event, from its BpmnTriggerOrResult field, as StartTriggerType does for
    /// start events.
    /// </summary>
    internal static class EndTriggerType
    {
        internal static string CreateTriggerType(Shape shape)
        {
            string bpmnTriggerOrResult = string.Empty;
            short section = (short)0x0;
            if (shape.CellExists["Prop.BpmnTriggerOrResult", section] == -1)
            {
                bpmnTriggerOrResult = shape.Cells["Prop.BpmnTriggerOrResult"].FormulaU;
            }

            if (!bpmnTriggerOrResult.Contains("INDEX("))
            {
                return "End Event";
            }
            // Parsed as in StartTriggerType: the number between "INDEX(" and the first comma.
            bpmnTriggerOrResult = bpmnTriggerOrResult.Substring(bpmnTriggerOrResult.IndexOf("INDEX("), 40);
            int len = bpmnTriggerOrResult.IndexOf(",") - "INDEX(".Length;
            int iLen = "INDEX(".Length;
            int intBpmnTriggerOrResult = Convert.ToInt16(bpmnTriggerOrResult.Substring(iLen, len));
            // Results an end event cannot have give the plain end event.
            switch ((BPMNGraphics.EventTypes)intBpmnTriggerOrResult)
            {
                case BPMNGraphics.EventTypes.Message:
                    return "End Message Event";
                case BPMNGraphics.EventTypes.Error:
                    return "End Error Event";
                case BPMNGraphics.EventTypes.Cancel:
                    return "End Cancel Event";
                case BPMNGraphics.EventTypes.Compensation:
                    return "End Compensation Event";
                case BPMNGraphics.EventTypes.Signal:
                    return "End Signal Event";
                case BPMNGraphics.EventTypes.Terminate:
                    return "End Terminate Event";
                case BPMNGraphics.EventTypes.Multiple:
                    return "End Multiple Event";
                default:
                    return "End Event";
            }
        }
    }
}
