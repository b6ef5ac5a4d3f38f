/*
 * Groups the XPDL objects that persisting a flow element can yield: an activity with its related
 * items, a data object, a data store reference or a transition.
 */
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Interfaces;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.Interfaces
{
    internal class XpdlPersistedFlowElement
    {
        public XpdlPersistedActivity ActivityElements { get; set; }

        public DataObject DataObject { get; set; }

        public DataStoreReference DataStoreReference { get; set; }

        public Transition Transition { get; set; }
    }
}
