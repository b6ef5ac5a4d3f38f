using System;
using System.Xml.Serialization;
using System.Collections;
using PrireNor.Defs;
using System.Xml.Schema;

namespace PrireNor.WFES
{
    /// <summary>
    /// WorkItem Flat class to map inlineView 
    /// </summary>
    public class CWorkItemFlat
    {
        /// <summary>
        /// Gets or sets the id work item.
        /// </summary>
        /// <value>The id work item.</value>
        public long Id { get; set; }

        /// <summary>
        /// The globally unique identifier
        /// </summary>        
        public Guid Guid { get; set; }

        /// <summary>
        /// Gets or sets the id case.
        /// </summary>
        /// <value>The id case.</value>
        public int IdCase { get; set; }
        
        /// <summary>
        /// Gets or sets the id WF class.
        /// </summary>
        /// <value>The id WF class.</value>
        public int IdWFClass { get; set; }

        /// <summary>
        /// Gets or sets the id task.
        /// </summary>
        /// <value>The id task.</value>
        public int IdTask { get; set; }

        /// <summary>
        /// Gets or sets the id workflow.
        /// </summary>
        /// <value>The id workflow.</value>
        public int IdWorkflow { get; set; }
        
        /// <summary>
        /// Gets or sets the task.
        /// </summary>
        /// <value>The task.</value>
        public CTask Task { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is asynch task.
        /// </summary>
        /// <value>True if is asynch task; otherwise, false.</value>
        public bool IsAsynchTask { get; set; }

        /// <summary>
        /// Gets or sets the id of the plan in execution.
        /// </summary>
        /// <value>The id plan.</value>
        public Guid? IdPlan { get; set; }

        /// <summary>
        /// Gets or sets the Plan activity WorkItems map to plan in execution.
        /// </summary>
        /// <value>The id plan activity.</value>
        public Guid? IdPlanActivity { get; set; }


        /// <summary>
        /// Gets or sets Id Adhoc task ( AdHoc Case).
        /// </summary>
        /// <value>The id ad hoc task.</value>
        public Guid? IdAdHocTask { get; set; }

        /// <summary>
        /// Gets or sets Id Adhoc process ( AdHoc Case).
        /// </summary>
        /// <value>The id ad hoc process.</value>
        public Guid? IdAdHocProcess { get; set; }

        /// <summary>
        /// Gets or sets the type task.
        /// </summary>
        /// <value>The type task.</value>
        public ETaskType TaskType { get; set; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the estimated solution date.
        /// </summary>
        /// <value>The estimated solution date.</value>
        public DateTime EstimatedSolutionDate { get; set; }

        /// <summary>
        /// Gets or sets the state of the workitem.
        /// </summary>
        /// <value>The state of the workitem.</value>
        public EWorkItemState WorkitemState { get; set; }

        /// <summary>
        /// Gets or sets the assignees.
        /// </summary>
        /// <value>The assignees.</value>
        public ArrayList Assignees { get; set; }

        /// <summary>
        /// Gets or sets the id parent case.
        /// </summary>
        /// <value>The id parent case.</value>
        public int? IdParentCase { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [send notification].
        /// </summary>
        /// <value><c>true</c> if [send notification]; otherwise, <c>false</c>.</value>
        public bool SendNotification { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether work item is a shared work item.
        /// </summary>
        /// <value><c>true</c> if shared; otherwise, <c>false</c>.</value>
        public Boolean IsShared { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether is offline form.
        /// </summary>
        /// <value>True if is offline form, false otherwise.</value>
        public bool isOfflineForm { get; set; }

        /// <summary>
        /// The id of the changeset at the time the task was open
        /// </summary>
        public int? dataChangeset { get; set; }

        /// <summary>
        /// If true, the task shall always in offline mode.
        /// </summary>
        public bool forceOffline { get; set; }

    }
}
