using System;
using System.Collections.Generic;
using PrireNor.Defs;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Forms.Model;
using PrireNor.Web.Interfaces.Plans.Model;
using PrireNor.WFES.ProcessEngine.Entities;

namespace PrireNor.Web.Interfaces.Plans
{
    /// <summary>
    /// Interface manager for the Plans management.
    /// </summary>
    public interface IPlanManager
    {
        /// <summary>
        /// Creates the plan.
        /// </summary>
        /// <param name="plan">The plan.</param>
        Guid CreatePlan(Plan plan);

        /// <summary>
        /// Methods to add an activity to a plan.
        /// </summary>
        /// <param name="credential">credential of user</param>
        /// <param name="activity">The activity.</param>
        Guid AddActivityToPlan(ICredential credential, Activity activity);

        /// <summary>
        /// Gets the plan.
        /// </summary>
        /// <param name="idPlan">The id plan.</param>
        /// <returns>A plan</returns>
        Plan GetPlan(Guid idPlan);

        /// <summary>
        /// Gets the activities by plan.
        /// </summary>
        /// <param name="idPlan">The id plan.</param>
        /// <returns>List of activities</returns>
        List<Activity> GetActivitiesByPlan(Guid idPlan);

        /// <summary>
        /// Edits the activity.
        /// </summary>
        /// <param name="activity">The activity.</param>
        void EditActivity(Activity activity);

        /// <summary>
        /// Updates the plan.
        /// </summary>
        /// <param name="plan">The plan.</param>
        void UpdatePlan(Plan plan);

        /// <summary>
        /// Resets the cache plan.
        /// </summary>
        /// <param name="guidPlan">The unique plan GUID.</param>
        void ResetCachePlan(string guidPlan);

        /// <summary>
        /// Retrieves an activity instance by its ID
        /// </summary>
        /// <param name="idActivity">Activity Identifier</param>
        /// <returns>An activity instance</returns>
        Activity GetActivity(Guid idActivity);

        /// <summary>
        /// Delete an activity by its ID
        /// </summary>
        /// <param name="idActivity">Activity identifier</param>
        void DeleteActivity(Guid idActivity);

        /// <summary>
        /// Delete the transitions plan.
        /// </summary>
        /// <param name="idPlan">The id plan.</param>
        void DeleteTransitionsPlan(Guid idPlan);

        /// <summary>
        /// Receives every transition of the plan in one list, identified by planId.
        /// </summary>
        void CreateTransitionsPlan(Guid planId, List<ActivityTransition> transitionsPlan);

        /// <summary>
        /// Gets the transitions.
        /// </summary>
        /// <param name="idPlan">The id plan.</param>
        /// <returns>List of activity transitions</returns>
        List<ActivityTransition> GetTransitions(Guid idPlan);

        /// <summary>
        /// Executes the plan.
        /// </summary>
        /// <param name="idPlan">The id plan.</param>
        /// <param name="credential">The credential.</param>
        Case ExecutePlan(Guid idPlan, ICredential credential);

        /// <summary>
        /// Gets the plan scope.
        /// </summary>
        /// <param name="idPlan">The id plan.</param>
        /// <returns></returns>
        IScopeable GetPlanScope(Guid idPlan);

        /// <summary>
        /// Closes the plan.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idPla">The id plan.</param>
        void ClosePlan(ICredential credential, Guid idPla);

        /// <summary>
        /// Gets a plan or plans based on the products states and its related parent work item.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="planState">The state of the plans to search for.</param>
        /// <param name="parentWorkItem">The parent work item.</param>
        /// <param name="contextualized">Whether the plans are contextualized.</param>
        /// <returns></returns>
        List<Plan> GetPlans(int? userId, PlanState? planState, Guid? parentWorkItem, bool? contextualized);

        /// <summary>
        /// Methods to abort a plan.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idPlan">The id plan.</param>
        void AbortPlan(ICredential credential, Guid idPlan);

        /// <summary>
        /// Methods to save a plan like template.
        /// </summary>
        /// <param name="idPlan">GUID of saved plan.</param>
        /// <param name="nameTemplate">New template name.</param>
        /// <param name="descriptionTemplate">New template description.</param>
        void SavePlanTemplate(Guid idPlan, string nameTemplate, string descriptionTemplate);

        /// <summary>
        /// Generates the plan from template.
        /// </summary>
        /// <param name="plan">The plan.</param>
        /// <param name="idPlanTemplate">The id  plan template.</param>
        /// <returns></returns>
        Guid GeneratePlanFromTemplate(Plan plan, Guid idPlanTemplate);

        /// <summary>
        /// Gets the plans template.
        /// </summary>
        /// <param name="parentWorkitem">The parent workitem.</param>
        /// <returns></returns>
        List<PlanTemplate> GetPlansTemplate(Guid? parentWorkitem);

        /// <summary>
        /// Gets the plan work items.
        /// </summary>
        /// <param name="idPlan">The id plan.</param>
        /// <returns></returns>
        List<WorkItemPlanInfo> GetPlanWorkItems(Guid idPlan);

        /// <summary>
        /// Determines whether [is decontextualized plan by id case] [the specified id case].
        /// </summary>
        /// <param name="idCase">The id case.</param>
        /// <returns><c>true</c> if [is decontextualized plan by id case] [the specified id case]; otherwise, <c>false</c>.</returns>
        bool IsDecontextualizedPlanByIdCase(int idCase);

        /// <summary>
        /// Receives the activity's items as one list keyed by the activity GUID.
        /// </summary>
        void SaveActivityItems(Guid idActivity, List<ActivityItem> activityItems);

        /// <summary>
        /// Both this and GetFirstParentCaseInfo take only a plan id and return ParentCaseInfo. The
        /// method name decides which parent is read.
        /// </summary>
        ParentCaseInfo GetParentCaseInfoByIdPlan(Guid idPlan);

        ParentCaseInfo GetFirstParentCaseInfo(Guid idPlan);

        Plan GetFirstParentPlan(Guid idPlan);

        /// <summary>
        /// Returns a plain int, so this signature has no null result for a plan.
        /// </summary>
        int GetIdCase(Guid idPlan);
    }
}
