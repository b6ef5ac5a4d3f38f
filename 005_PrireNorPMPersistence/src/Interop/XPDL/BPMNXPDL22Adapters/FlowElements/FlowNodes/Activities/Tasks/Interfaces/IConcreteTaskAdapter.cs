using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;
using Task = PrireNor.PM.BusinessEntities.BPMN20.Task;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Tasks.Interfaces
{
    /// <summary>
    /// general interface for the specific task adapters
    /// </summary>
    internal interface IConcreteTaskAdapter
    {
        /// <summary>
        /// Adapts a bpmn task into a xpdl task item. Depending on the stage, a task could be persisted as a 
        /// <see cref="XPDL22.Activity">XPDL Activity</see> or as a xpdl route extended attribute which contains
        /// an xpdl event
        /// </summary>
        /// <param name="bpmnTask">The bpmn task to adapt</param>
        /// <returns>
        /// The xpdl task item
        /// </returns>
        /// <remarks>For the auto activity types like Timer Events this method should return an Activity, for
        /// noneautomated activities this method should return a RouteExtendedAttribute</remarks>
        object PersistConcreteTaskItem(Task bpmnTask);

        /// <summary>
        /// Adapts a xpdl item (either an Activity or a RouteExtendedAttribute) into its bpmn counteract.
        /// </summary>
        /// <param name="xpdlTaskItem">A xpdl task item</param>
        /// <returns>A bpmn task</returns>
        /// <remarks>The xpdlTaskItem parameter could specifically be an activity or a routeximaextendedattr which
        /// contains an xpdl event</remarks>
        Task LoadConcreteTask(object xpdlTaskItem);
    } //end of interface IConcreteTaskAdapter
} //end of namespace
