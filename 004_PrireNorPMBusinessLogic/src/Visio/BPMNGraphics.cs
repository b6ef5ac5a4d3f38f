namespace PrireNor.PM.BusinessLogic.Visio
{
    /// <summary>
    /// Values of the BPMN shapes' data fields of Visio 2010.
    /// </summary>
    public static class BPMNGraphics
    {
        /// <summary>
        /// Positions in the shape's BpmnTriggerOrResult list (the BPMN 1.2 triggers/results).
        /// </summary>
        public enum EventTypes
        {
            Immediate = 0,
            Message = 1,
            Timer = 2,
            Error = 3,
            Cancel = 4,
            Compensation = 5,
            Conditional = 6,
            Link = 7,
            Signal = 8,
            Terminate = 9,
            Multiple = 10
        }
    }
}
