/*
 * Exposes plan configuration and plan execution behind one interface, forwarding most calls to a
 * PlanConfigurationManager or a PlanExecutionManager that it builds from the injected metadata,
 * process engine and scope managers. Only a few methods do more than forward. Adding an activity
 * reads the plan's state first and may then create a work item for the new activity in the plan's
 * case. Executing a plan loads it through the configuration side before handing it to the
 * execution side, and template lists come back empty instead of null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Prirenor.Injection.Attributes;
using PrireNor.Defs;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.Plans;
using PrireNor.Web.Interfaces.Plans.Model;
using PrireNor.WFES.ProcessEngine.Entities;

namespace PrireNor.WFES.ProcessEngine.PlanBoard
{
    [ExcludeFromCodeCoverage]
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class PlanManager : IPlanManager
    {
        private readonly IPlanMetadataManager _planMetadataManager;
        private readonly IProcessEngineManager _processEngineManager;
        private readonly IScopeManager _scopeManager;
        /// <summary>
        /// Both helpers are created here, not injected, and share the same metadata and process
        /// engine managers that this class also calls directly.
        /// </summary>
        private readonly PlanConfigurationManager _planConfiguration;
        private readonly PlanExecutionManager _planExecution;

        public PlanManager(IPlanMetadataManager planMetadataManager, IProcessEngineManager processEngineManager, IScopeManager scopeManager)
        {
            _planMetadataManager = planMetadataManager;
            _processEngineManager = processEngineManager;
            _scopeManager = scopeManager;
            _planConfiguration = new PlanConfigurationManager(_planMetadataManager, _processEngineManager);
            // Only the execution helper receives the scope manager; the configuration helper gets
            // just metadata and process engine access.
            _planExecution = new PlanExecutionManager(_planMetadataManager, _processEngineManager, _scopeManager);
        }

        #region PlanConfiguration

        public Guid CreatePlan(Plan plan)
        {
            return _planConfiguration.CreatePlan(plan);
        }

        public void CreateTransitionsPlan(Guid planId, List<ActivityTransition> transitionsPlan)
        {
            _planConfiguration.CreateTransitionsPlan(planId, transitionsPlan);
        }

        /// <summary>
        /// Adds the activity through the configuration helper and returns the id it produces. When
        /// the flag computed beforehand is true, it also creates a work item for that new id in the
        /// running case.
        /// </summary>
        public Guid AddActivityToPlan(ICredential credential, Activity activity)
        {
            // The plan is read before the activity is added, so the check sees the plan as it was
            // before this call.
            var currentPlan = _planMetadataManager.GetPlan(activity.IdPlan);
            var isCaseRunning = false;
            // For any state other than EXECUTING the flag stays false and no work item is created,
            // whatever the metadata query would have returned.
            if (currentPlan.CurrentState == PlanState.EXECUTING)
            {
                isCaseRunning = _planMetadataManager.AreActivitiesClosedForRunningPlan(activity.IdPlan);
            }

            var newActivityResult = _planConfiguration.AddActivityToPlan(activity);

            if (isCaseRunning)
            {
                // The id returned by the configuration helper links the new activity to the work
                // item created in the case.
                CreateWorkitemForActivity(credential, activity.IdPlan, newActivityResult);
            }

            return newActivityResult;
        }

        public Plan GetPlan(Guid guidPlan)
        {
            return _planConfiguration.GetPlan(guidPlan);
        }

        public List<Plan> GetPlans(int? userId, PlanState? planState, Guid? parentWorkitem, bool? contextualized)
        {
            return _planConfiguration.GetPlans(userId, planState, parentWorkitem, contextualized);
        }

        public List<Activity> GetActivitiesByPlan(System.Guid planGuid)
        {
            return _planConfiguration.GetActivitiesByPlan(planGuid);
        }

        public void EditActivity(Activity activity)
        {
            _planConfiguration.EditActivity(activity);
        }

        public void SaveActivityItems(Guid idActivity, List<ActivityItem> activityItems)
        {
            _planConfiguration.SaveActivityItems(idActivity, activityItems);
        }

        public void UpdatePlan(Plan plan)
        {
            _planConfiguration.UpdatePlan(plan);
        }

        public void ResetCachePlan(string guidPlan)
        {
            _planConfiguration.ResetCachePlan(guidPlan);
        }

        public Activity GetActivity(Guid idActivity)
        {
            return _planConfiguration.GetActivity(idActivity);
        }

        public void DeleteActivity(Guid idActivity)
        {
            _planConfiguration.DeleteActivity(idActivity);
        }

        public void DeleteTransitionsPlan(Guid idPlan)
        {
            _planConfiguration.DeleteTransitionsPlan(idPlan);
        }

        public List<ActivityTransition> GetTransitions(Guid idPlan)
        {
            return _planConfiguration.GetTransitions(idPlan);
        }
        #endregion
        
        #region PlanExecution

        public IScopeable GetPlanScope(Guid idPlan)
        {
            return _planExecution.GetPlanScope(idPlan);
        }

        /// <summary>
        /// The execution helper takes a full Plan object, so the id is resolved through the
        /// configuration helper first.
        /// </summary>
        public Case ExecutePlan(Guid idPlan, ICredential credential)
        {
            var plan = _planConfiguration.GetPlan(idPlan);
            return _planExecution.ExecutePlan(plan,  credential);
        }

        public void ClosePlan(ICredential credential, Guid idPlan)
        {
            _planExecution.ClosePlan(credential, idPlan);
        }

        public void AbortPlan(ICredential credential, Guid idPlan)
        {
            _planExecution.AbortPlan(credential, idPlan);
        }

        public List<WorkItemPlanInfo> GetPlanWorkItems(Guid idPlan)
        {
            return _planExecution.GetPlanWorkItems(idPlan);
        }

        public bool IsDecontextualizedPlanByIdCase(int idCase)
        {
            return _planExecution.IsDecontextualizedPlanByIdCase(idCase);
        }

        public ParentCaseInfo GetParentCaseInfoByIdPlan(Guid idPlan)
        {
            return _planExecution.GetParentCaseInfoByIdPlan(idPlan);
        }

        public ParentCaseInfo GetFirstParentCaseInfo(Guid idPlan)
        {
            // Forwards to the execution helper's GetInfoFirstCase under a different name.
            return _planExecution.GetInfoFirstCase(idPlan);
        }

        public Plan GetFirstParentPlan(Guid idPlan)
        {
            return _planExecution.GetFirstParentPlan(idPlan);
        }

        public int GetIdCase(Guid idPlan)
        {
            return _planExecution.GetIdCase(idPlan);
        }

        public void SavePlanTemplate(Guid idPlan, string nameTemplate, string descriptionTemplate)
        {
            _planConfiguration.SavePlanTemplate(idPlan, nameTemplate, descriptionTemplate);
        }

        public Guid GeneratePlanFromTemplate(Plan plan, Guid idPlanTemplate)
        {
            return _planConfiguration.GeneratePlanFromTemplate(plan, idPlanTemplate);
        }

        public List<PlanTemplate> GetPlansTemplate(Guid? parentWorkitem)
        {
            var plansTemplateList = _planConfiguration.GetPlansTemplate(parentWorkitem);
            // A null result from the configuration helper becomes a new empty list, so callers of
            // this method never receive null.
            return plansTemplateList ?? new List<PlanTemplate>();
        }
        
        /// <summary>
        /// Looks up the case id for the plan through the execution helper, then asks the process
        /// engine to add the activity to that case. A plan in EXECUTING state is expected to
        /// already have a case.
        /// </summary>
        private void CreateWorkitemForActivity(ICredential credential, Guid idPlan, Guid newActivity)
        {
            var idCase = _planExecution.GetIdCase(idPlan);
            _processEngineManager.CreateAditionalActivityForPlan(credential, idCase, newActivity);
        }

        #endregion
    }
}
