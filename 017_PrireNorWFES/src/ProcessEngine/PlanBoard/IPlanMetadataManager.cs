/*
 * Declares the manager-level contract for plans, which mirrors most of the plan data-access
 * members. It adds a plan cache reset, an activity listing for templates, a lookup of the first
 * parent plan and a check on whether a running plan's activities are closed. Deletion goes through
 * DeleteActivity here instead of DeleteActivityAll, and this contract has no sub-plan or work-item
 * plan lookups.
 */
using PrireNor.Web.Interfaces.Plans.Model;
using System;
using System.Collections.Generic;
using System.Data;

namespace PrireNor.WFES.ProcessEngine.PlanBoard
{
    public interface IPlanMetadataManager
    {
        void CreatePlan(Plan plan);
        void CreateTransitionPlan(List<ActivityTransition> transitionsPlan);
        void CreateActivityPlan(Activity activity);
        void UpdatePlan(Plan plan);
        /// <summary>
        /// Takes the plan Guid as a string, unlike the Guid parameters used by the other members.
        /// </summary>
        void ResetCachePlan(string guidPlan);
        void UpdateActivityPlan(Activity activity);
        Plan GetPlan(Guid idPlan);
        List<ActivityTransition> GetTransitionsPlan(Guid idPlan);
        List<Activity> GetActivitiesPlan(Guid idPlan);
        List<Activity> GetActivitiesPlanForTemplate(Guid idPlan);
        Activity GetActivity(Guid idActivity);
        int GetIdCasePlan(Guid idPlan);
        /// <summary>
        /// Sets one PlanState on every listed plan id at once.
        /// </summary>
        void ChangePlanState(List<Guid> idsPlan, PlanState planState);
        void DeleteActivity(Guid idActivity, Guid idPlan);
        void DeleteTransitionsPlan(Guid idPlan);
        long GetPlanScope(Guid idPlan);
        List<Plan> GetPlans(List<PrireNor.Web.Interfaces.Rest.Filter> filters);
        void SavePlanTemplate(Guid idPlanTemplate, string namePlan, string jsonTemplate, Guid? idtask, bool isContextualized, string descriptionTemplate);
        PlanTemplate GetPlanTemplate(Guid idPlanTemplate);
        List<PlanTemplate> GetPlansTemplate(Guid? idTask);
        int GetIdTaskWorkItemPlan(Guid idWorkItem);
        Guid GetGuidFromId(string tableName, string columnIdName, string columnGuidName, int id);
        Boolean IsDecontextualizedPlanByIdCase(int idCase);
        void UpdateActivityItems(Guid idActivity, string jsonItems);
        ParentCaseInfo GetInfoFirstCase(Guid idPlan);
        ParentCaseInfo GetParentCaseInfo(Guid idPlan);
        Guid GetPlanParent(Guid idPlan);
        List<Guid> GetIdChildPlan(Guid idPlan);
        Plan GetFirstParentPlan(Guid idPlan);
        int GetIdCase(Guid idPlan);
        /// <summary>
        /// Returns, for the plan given by guid, whether its activities are closed while it is
        /// running.
        /// </summary>
        Boolean AreActivitiesClosedForRunningPlan(Guid guid);
        DataTable GetActivityByParentWorkitem(Guid parentWorkItem);
    }
}
