/*
 * Declares the data-access contract for plans, their activities and the transitions between them,
 * along with plan templates and the links from plans to cases, parent plans and work items. Writes
 * take whole Plan or Activity objects or a list of transitions. Reads return model objects looked
 * up by plan or activity Guid, by case id or by work item id, and one lookup returns a raw
 * DataTable.
 */
using PrireNor.Web.Interfaces.Plans.Model;
using System;
using System.Collections.Generic;
using System.Data;

namespace PrireNor.WFES.ProcessEngine.PlanBoard
{
    public interface IPlanManagerDA
    {
        void CreatePlan(Plan plan);
        void CreateTransitionPlan(List<ActivityTransition> transitionsPlan);
        void CreateActivityPlan(Activity activity);
        void UpdatePlan(Plan plan);
        void UpdateActivityPlan(Activity activity);
        void UpdateActivityItems(Guid idActivity, string items);
        void UpdateAllowEditionActivity(Guid guidActivity, Boolean allowEdition);
        /// <summary>
        /// Applies a single PlanState to every plan id in the list in one call.
        /// </summary>
        void ChangePlanState(List<Guid> idsPlan, PlanState planState);
        void DeleteActivityAll(Guid idActivity, Guid idPlan);
        void DeleteTransitionsPlan(Guid idTransitionPlan);
        Plan GetSubPlan(Guid parentPlan);
        Plan GetPlan(Guid idPlan);
        /// <summary>
        /// Overloads GetPlan(Guid) and finds the plan through the integer case id instead of the
        /// plan Guid.
        /// </summary>
        Plan GetPlan(int idCase);
        List<Plan> GetPlans(List<PrireNor.Web.Interfaces.Rest.Filter> filters);
        Guid GetIdPlan(int idCase);
        List<ActivityTransition> GetTransitionsPlan(Guid idPlan);
        List<Activity> GetActivitiesPlan(Guid idPlan);
        Activity GetActivity(Guid idActivity);
        String GetRadNumberParent(Guid idPlan);
        Boolean IsDecontextualizedPlanByIdCase(int idCase);
        Guid GetIdFormParentWorkItem(Guid idPlan);
        Plan GetWorkItemPlan(long idWorkitem);
        Plan GetActivePlan(long idWorkitem);
        int GetIdTaskWorkItemPlan(Guid idWorkItem);
        long GetPlanScope(Guid idPlan);
        int GetIdCasePlan(Guid idPlan);
        void SavePlanTemplate(Guid idPlanTemplate, string namePlan, string jsonTemplate, Guid? idtask, bool isContextualized, string descriptionTemplate);
        ParentCaseInfo GetParentCaseInfo(Guid idPlan);
        ParentCaseInfo GetInfoFirstCase(Guid idPlan);
        PlanTemplate GetPlanTemplate(Guid idPlanTemplate);
        List<PlanTemplate> GetPlansTemplate(Guid? idTask);
        Guid GetPlanParent(Guid idPlan);
        /// <summary>
        /// Maps an integer id to its Guid in whatever table the caller names, so the caller also
        /// supplies the id and Guid column names.
        /// </summary>
        Guid GetGuidFromId(string tableName, string columnIdName, string columnGuidName, int id);
        List<Guid> GetIdChildPlan(Guid idPlan);
        int GetIdCase(Guid idPlan);
        List<Activity> GetActivitiesByActivityParentWhereAllowEditionTrue(Guid idActivity);
        DataTable GetActivityByParentWorkitem(Guid parentWorkItem);
    }
}
