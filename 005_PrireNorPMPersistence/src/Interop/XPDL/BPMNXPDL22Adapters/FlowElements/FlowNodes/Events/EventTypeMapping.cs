namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events
{
    /// <summary>
    /// One pair of the table the event adapters build both lookup directions from: a BPMN event
    /// kind and the XPDL trigger or result written for it.
    /// </summary>
    internal class EventTypeMapping<TBpmnType, TXpdlType>
    {
        public EventTypeMapping(TBpmnType bpmnType, TXpdlType xpdlType)
        {
            BpmnType = bpmnType;
            XpdlType = xpdlType;
        }

        public TBpmnType BpmnType { get; private set; }

        public TXpdlType XpdlType { get; private set; }
    }
}
