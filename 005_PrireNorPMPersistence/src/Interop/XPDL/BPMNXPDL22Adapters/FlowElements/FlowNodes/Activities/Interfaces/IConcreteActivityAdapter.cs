using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Interfaces;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Interfaces
{
    /// <summary>
    /// general interface for the specific activity adapters
    /// </summary>
    internal interface IConcreteActivityAdapter
    {
        /// <summary>
        /// Adapts a bpmn activity into a xpdl persisted activity (this is the first stage of adaption)
        /// the geenric persisted items are already made by the flowelement adapter and routeadapter classes. The concrete
        /// adapters have to add their particular data.
        /// </summary>
        /// <param name="bpmnActivity">The bpmn activity to adapt</param>
        /// <param name="persistedActivity">The persisted activity to be build</param>
        /// <param name="flowElementAdapter">The flowelement adapter belonging to the activity</param>
        void PersistConcreteActivityProperties(Activity bpmnActivity, XpdlPersistedActivity persistedActivity, FlowElementAdapter flowElementAdapter);

        /// <summary>
        /// Adapts a xpdl persisted activity into its bpmn counteract.
        /// </summary>
        /// <param name="persistedActivity">The xpdl persisted activity</param>
        /// <param name="allElements">A collection of all the xpdl persisted elements </param>
        /// <param name="flowElementAdapter">The flow element adapter</param>
        /// <param name="diagramId">The diagram Id</param>
        /// <returns>A bpmn activity</returns>
        Activity LoadConcreteActivity(XpdlPersistedActivity persistedActivity, XpdlPersistedActivityCollection allElements,
            FlowElementAdapter flowElementAdapter, System.Guid diagramId);

        /// <summary>
        /// Associates the artifacts to their corresponding elements
        /// </summary>
        /// <param name="flowElements">All flow elements</param>
        void AssociateElements(System.Collections.Generic.List<FlowElement> flowElements);
    } //end of interface IConcreteActivityAdapter
} //end of namespace
