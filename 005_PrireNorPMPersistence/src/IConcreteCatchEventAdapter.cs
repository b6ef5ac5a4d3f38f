using PrireNor.PM.BusinessEntities.BPMN20;
using XPDL22 = PrireNor.PM.BusinessEntities.XPDL22;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.
        Events.CatchEvents.Interfaces
{
    /// <summary>
    /// general interface for the specific Catch event adapters
    /// </summary>
    internal interface IConcreteCatchEventAdapter
    {
        /// <summary>
        /// Adapts a bpmn catch event into a xpdl event
        /// </summary>
        /// <param name="bpmnEvent">The bpmn event to adapt</param>
        /// <param name="xpdlEvent">The Event to be build</param>
        void PersistConcreteCatchEventProperties(CatchEvent bpmnEvent, XPDL22.Event xpdlEvent);

        /// <summary>
        /// Adapts a xpdl event into its bpmn counteract.
        /// </summary>
        /// <param name="xpdlEvent">The xpdl event</param>
        /// <returns>A bpmn event</returns>
        CatchEvent LoadConcreteCatchEvent(XPDL22.Event xpdlEvent);
    } //end of interface IConcreteCatchEventAdapter
} //end of namespace
