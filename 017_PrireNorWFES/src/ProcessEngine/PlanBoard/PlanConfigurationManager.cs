/*
 * Builds and edits plans, their activities, the precedence transitions between activities, and
 * reusable plan templates, storing them through the injected plan metadata manager. Creation
 * methods assign fresh Guids before persisting, so any ids supplied by callers are replaced.
 * Activity edits run inside a process engine transaction and, for an executing plan, also drop
 * cached entries and update the activity's work item. Saving a template strips instance data from
 * a cloned plan and serializes it to JSON. Generating a plan from a template reads it back, gives
 * every activity a new id and rewrites the transitions through an old-to-new id map.
 */
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.Plans;
using PrireNor.Web.Interfaces.Plans.Model;
using PrireNor.Web.Interfaces.Rest;
using PrireNor.WFES.ExceptionManagement.WFE;
using Prirenor.UtilCommon;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.WFES.ProcessEngine.PlanBoard
{
    public class PlanConfigurationManager
    {
        #region Variables

        /// <summary>
        /// Store for plans, activities, transitions and templates, used by nearly every method
        /// here.
        /// </summary>
        private readonly IPlanMetadataManager _planMetadataManager;
        /// <summary>
        /// Supplies the transaction used by EditActivity and updates the work item of an activity
        /// whose plan is executing.
        /// </summary>
        private readonly IProcessEngineManager _processEngineManager;

        #endregion Variables

        #region Constructors

        public PlanConfigurationManager(IPlanMetadataManager planMetadataManager,
                                        IProcessEngineManager processEngineManager)
        {
            _planMetadataManager = planMetadataManager;
            _processEngineManager = processEngineManager;
        }

        #endregion Constructors

        /// <summary>
        ///  Creates the plan from customer button or configuration which is a list of activities
        /// </summary>
        /// <param name="plan"></param>
        /// <returns></returns>
        public Guid CreatePlan(Plan plan)
        {
            // Any Id set by the caller is overwritten; CreationDate uses local server time.
            plan.Id = Guid.NewGuid();
            plan.CreationDate = DateTime.Now;

            _planMetadataManager.CreatePlan(plan);

            return plan.Id;
        }

        /// <summary>
        /// Create rules of precedence of activities, is delete all rules and save the new.
        /// </summary>
        /// <param name="planId"></param>
        /// <param name="transitionsPlan"></param>
        public void CreateTransitionsPlan(Guid planId, List<ActivityTransition> transitionsPlan)
        {
            // Existing transitions are removed first, so passing a null or empty list leaves the
            // plan with no transitions at all.
            _planMetadataManager.DeleteTransitionsPlan(planId);

            if (transitionsPlan != null && transitionsPlan.Count > 0)
            {
                // Each transition gets a new Id before the batch insert, replacing any Id supplied
                // by the caller.
                transitionsPlan.ForEach(t => t.Id = Guid.NewGuid());
                _planMetadataManager.CreateTransitionPlan(transitionsPlan);
            }
        }

        /// <summary>
        /// Save the activity for one plan
        /// </summary>
        /// <param name="activity"></param>
        /// <returns></returns>
        public Guid AddActivityToPlan(Activity activity)
        {
            // GeneratePlanFromTemplate relies on this fresh Id, mapping each template activity id
            // to the value returned here.
            activity.Id = Guid.NewGuid();

            _planMetadataManager.CreateActivityPlan(activity);

            return activity.Id;
        }

        /// <summary>
        /// Get all information of plan
        /// </summary>
        /// <param name="guidPlan"></param>
        /// <returns></returns>
        public Plan GetPlan(Guid guidPlan)
        {
            return _planMetadataManager.GetPlan(guidPlan);
        }

        /// <summary>
        /// Get a list of plans
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="planState"></param>
        /// <param name="parentWorkitem"></param>
        /// <param name="contextualized"></param>
        /// <returns></returns>
        public List<Plan> GetPlans(int? userId, PlanState? planState, Guid? parentWorkitem, bool? contextualized)
        {
            // The state filter is always present: a given state is matched exactly, otherwise
            // aborted plans are excluded. Example: GetPlans(5, null, null, true) yields
            // currentState != Aborted, idUserCreator = 5 and contextualized = "1".
            var filters = new List<Filter>
            {
                planState != null ? new Filter { Field = "currentState", Value = (int)planState } : new Filter { Field = "currentState", Operator = "!=", Value = (int)PlanState.Aborted }
            };

            if (userId != null)
            {
                filters.Add(new Filter { Field = "idUserCreator", Value = (int)userId });
            }

            if (parentWorkitem != null)
            {
                filters.Add(new Filter { Field = "parentWorkItem", Value = parentWorkitem.ToString() });
            }

            if (contextualized != null)
            {
                // The flag is filtered as the string "1" or "0" rather than as a boolean.
                filters.Add(new Filter { Field = "contextualized", Value = Convert.ToBoolean(contextualized) ? "1" : "0" });
            }

            return _planMetadataManager.GetPlans(filters);
        }

        /// <summary>
        /// Gets the list of activities of a plan.
        /// </summary>
        /// <param name="planGuid"></param>
        /// <returns></returns>
        public List<Activity> GetActivitiesByPlan(Guid planGuid)
        {
            return _planMetadataManager.GetActivitiesPlan(planGuid);
        }

        /// <summary>
        /// Update the activity and, when the plan is on execution, the work item of the activity.
        /// </summary>
        public void EditActivity(Activity activity)
        {
            // The metadata update, the cache removals and the work item update share one
            // transaction, so the commit below happens only when all of them succeed.
            var transactionId = _processEngineManager.BeginTransaction();
            try
            {
                _planMetadataManager.UpdateActivityPlan(activity);

                // The plan is read after the update, inside the same transaction, only to learn
                // whether it is executing.
                var plan = GetPlan(activity.IdPlan);
                // Cache and work item are touched only while the plan is EXECUTING; in any other
                // state only the metadata update is committed.
                if (plan != null && plan.CurrentState == PlanState.EXECUTING)
                {
                    // The key joins the activity Id and AllowEdition and is uppercased, so an
                    // activity with AllowEdition true yields a key ending in "_TRUE"; entries in
                    // two cache regions keyed by the activity are dropped before its work item is
                    // updated.
                    string cacheKey = $"{activity.Id}_{activity.AllowEdition}";
                    CCacheManager.GlobalCache.Remove("RJQF", cacheKey.ToUpper());
                    CCacheManager.GlobalCache.Remove("TSK", activity.Id.ToString());
                    _processEngineManager.UpdateWorkItemActivity(activity);
                }

                _processEngineManager.CommitTransaction(transactionId, 0, null);
            }
            catch
            {
                // The exception is rethrown after rollback, so callers are told the edit failed.
                _processEngineManager.RollBackTransaction(0, transactionId);
                throw;
            }
        }

        /// <summary>
        /// Record the serialized items of the activity
        /// </summary>
        public void SaveActivityItems(Guid idActivity, List<ActivityItem> activityItems)
        {
            string serializeActivityItems;

            // A null list is stored as a one-element list holding a default ActivityItem rather
            // than as JSON null, while an empty list is stored as "[]".
            if (activityItems == null)
            {
                var activitiesItems = new List<ActivityItem>();
                var activityItem = new ActivityItem();
                activitiesItems.Add(activityItem);
                serializeActivityItems = JsonConvert.SerializeObject(activitiesItems);
            }
            else
            {
                serializeActivityItems = JsonConvert.SerializeObject(activityItems);
            }

            _planMetadataManager.UpdateActivityItems(idActivity, serializeActivityItems);
        }

        /// <summary>
        /// Update the plan.
        /// </summary>
        /// <param name="plan"></param>
        public void UpdatePlan(Plan plan)
        {
            _planMetadataManager.UpdatePlan(plan);
        }

        /// <summary>
        /// Resets the cached plan
        /// </summary>
        /// <param name="guidPlan"></param>
        public void ResetCachePlan(string guidPlan)
        {
            _planMetadataManager.ResetCachePlan(guidPlan);
        }

        /// <summary>
        /// Returns the activity DTO from the database
        /// </summary>
        /// <param name="idActivity"></param>
        /// <returns></returns>
        public Activity GetActivity(Guid idActivity)
        {
            return _planMetadataManager.GetActivity(idActivity);
        }

        /// <summary>
        /// Delete the activity from the plan
        /// </summary>
        /// <param name="idActivity"></param>
        public void DeleteActivity(Guid idActivity)
        {
            // The activity is loaded only to learn its plan id, which the delete call needs; an
            // unknown id makes the call a no-op.
            var activity = _planMetadataManager.GetActivity(idActivity);
            if (activity == null) return;
            _planMetadataManager.DeleteActivity(idActivity, activity.IdPlan);
        }

        /// <summary>
        /// Delete transitions of plan
        /// </summary>
        /// <param name="idPlan"></param>
        public void DeleteTransitionsPlan(Guid idPlan)
        {
            _planMetadataManager.DeleteTransitionsPlan(idPlan);
        }

        /// <summary>
        /// Get the transitions list of architecture Plan
        /// </summary>
        /// <param name="idPlan"></param>
        /// <returns></returns>
        public List<ActivityTransition> GetTransitions(Guid idPlan)
        {
            return _planMetadataManager.GetTransitionsPlan(idPlan);
        }

        /// <summary>
        /// Save the plan template
        /// </summary>
        /// <param name="idPlan"></param>
        /// <param name="nameTemplate"></param>
        /// <param name="descriptionTemplate"></param>
        public void SavePlanTemplate(Guid idPlan, string nameTemplate, string descriptionTemplate)
        {
            var plan = _planMetadataManager.GetPlan(idPlan);
            if (plan == null)
            {
                // A missing plan raises PlanException before anything is read or written.
                throw new PlanException();
            }

            var templatePlan = plan.Clone() as Plan;
            var activitiesTemplate = new List<Activity>();
            var activities = _planMetadataManager.GetActivitiesPlanForTemplate(idPlan);
            if (activities != null)
            {
                foreach (var activity in activities)
                {
                    var templateActivity = new Activity();
                    // Only Id, AllowEdition, Description, Items, Name and SendNotification carry
                    // over; keeping the original Id lets the template transitions below still
                    // refer to these activities.
                    ClonePlanActivityProperties(activity, templateActivity);

                    if (templateActivity.Items != null && templateActivity.Items.Count > 0)
                    {
                        // Items are marked unresolved so that plans generated from the template
                        // start with no item resolved.
                        templateActivity.Items.ForEach(i => i.Resolved = false);
                    }

                    // Instance data (plan link, assignee, timing and progress) is cleared;
                    // GeneratePlanFromTemplate sets the plan and the assignee again.
                    templateActivity.IdPlan = Guid.Empty;
                    templateActivity.UserAssigned = 0;
                    templateActivity.Duration = null;
                    templateActivity.Progress = null;
                    templateActivity.StartDate = null;
                    templateActivity.EstimatedFinishDate = null;
                    activitiesTemplate.Add(templateActivity);
                }

                // When the activity query returns null, the clone keeps whatever Activities it
                // already carried.
                templatePlan.Activities = activitiesTemplate;
            }

            var transitions = new List<Transition>();
            var transitionsPlan = _planMetadataManager.GetTransitionsPlan(idPlan);
            // Only the endpoints are kept; they are the original activity ids, which match the Ids
            // kept on the template activities above.
            foreach (var transition in transitionsPlan)
            {
                var transitionTemplate = new Transition
                {
                    idActivityFrom = transition.IdActivityFrom,
                    idActivityTo = transition.IdActivityTo
                };
                transitions.Add(transitionTemplate);
            }

            templatePlan.Transitions = transitions;

            Guid? guidPlan;
            int idWorkItemPlan = 0;

            if (templatePlan.Contextualized)
            {
                // The task is resolved before ParentWorkItem is cleared below, using the loaded
                // plan's parent when the clone has none.
                idWorkItemPlan = GetIdTaskWorkItemPlan(templatePlan.ParentWorkItem ?? plan.ParentWorkItem.Value);
            }

            // guidPlan stays Guid.Empty when the plan is not contextualized or no task is found,
            // and is then saved as null.
            guidPlan = Guid.Empty;
            // These fields are reset to default values (null, zero, Guid.Empty, DateTime.MinValue)
            // so the serializer below leaves them out.
            templatePlan.ParentWorkItem = null;
            templatePlan.IdUserCreator = 0;
            templatePlan.CurrentState = PlanState.PENDING;
            templatePlan.StartDate = null;
            templatePlan.DueDate = null;
            templatePlan.CreationDate = DateTime.MinValue;
            templatePlan.Description = null;
            templatePlan.Id = Guid.Empty;

            // DefaultValueHandling.Ignore omits every member holding its default value, which is
            // why the instance fields above were reset.
            var serializedTemplatePlan = JsonConvert.SerializeObject(templatePlan, Formatting.None,
                new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore });

            if (idWorkItemPlan != 0)
            {
                // The numeric task id is converted to its Guid; GetPlansTemplate filters templates
                // by a Guid obtained the same way.
                guidPlan = _planMetadataManager.GetGuidFromId("TASK",
                    "idTask", "guidTask", idWorkItemPlan);
            }

            // The template gets its own new Guid, and its contextualized flag is taken from the
            // loaded plan, not the clone.
            _planMetadataManager.SavePlanTemplate(
                Guid.NewGuid(),
                nameTemplate,
                serializedTemplatePlan,
                guidPlan != Guid.Empty ? guidPlan : null,
                plan.Contextualized,
                descriptionTemplate);
        }

        /// <summary>
        /// Gets the task identifier of the work item plan, following the parent work items.
        /// </summary>
        /// <param name="guidParentWorkitem"></param>
        /// <returns></returns>
        private int GetIdTaskWorkItemPlan(Guid guidParentWorkitem)
        {
            // Walks up the parent work item chain until a row carries an idTask. Example: work
            // item A has no idTask and parent B, and B has idTask 42, so the result is 42; with no
            // row, or with neither value set, the result is 0.
            var activity = _planMetadataManager.GetActivityByParentWorkitem(guidParentWorkitem);
            if (activity?.Rows.Count > 0)
            {
                var idTask = UtilCommons.NullToNullableInt(activity.Rows[0]["idTask"]);
                var parentWorkitem = UtilCommons.NullToNullableGuid(activity.Rows[0]["parentWorkItem"]);
                if (idTask == null && parentWorkitem != null)
                {
                    return GetIdTaskWorkItemPlan(parentWorkitem.Value);
                }

                if (idTask != null)
                {
                    return (int)idTask;
                }
            }

            return 0;
        }

        /// <summary>
        /// Set the specified new activity properties from specified activity
        /// </summary>
        /// <param name="planActivity"></param>
        /// <param name="templateActivity"></param>
        private void ClonePlanActivityProperties(Activity planActivity, Activity templateActivity)
        {
            templateActivity.Id = planActivity.Id;
            templateActivity.AllowEdition = planActivity.AllowEdition;
            templateActivity.Description = planActivity.Description;
            // Items is assigned by reference, so the template activity shares the same list object
            // as the source activity.
            templateActivity.Items = planActivity.Items;
            templateActivity.Name = planActivity.Name;
            templateActivity.SendNotification = planActivity.SendNotification;
        }

        /// <summary>
        /// Generates the specified plan from a template.
        /// </summary>
        /// <param name="plan"></param>
        /// <param name="idPlanTemplate"></param>
        /// <returns></returns>
        public Guid GeneratePlanFromTemplate(Plan plan, Guid idPlanTemplate)
        {
            var template = _planMetadataManager.GetPlanTemplate(idPlanTemplate);
            // WaitForCompletion is copied onto the caller's plan before CreatePlan gives it a new
            // Id and creation date.
            plan.WaitForCompletion = template.Plan.WaitForCompletion;
            var guidPlan = CreatePlan(plan);

            var activitiesFromTemplate = new Dictionary<Guid, Guid>();

            if (template.Plan.Activities != null)
            {
                foreach (var activity in template.Plan?.Activities)
                {
                    // The template activities themselves become the new activities: each is bound
                    // to the new plan, assigned to the plan's creator, then given a fresh Id.
                    activity.IdPlan = guidPlan;
                    activity.UserAssigned = plan.IdUserCreator;
                    var activityIdFromTemplate = activity.Id;

                    var id = AddActivityToPlan(activity);
                    // Maps template activity id to new id; a repeated template id makes Add throw.
                    activitiesFromTemplate.Add(activityIdFromTemplate, id);
                }

                var transitions = new List<ActivityTransition>();
                // Endpoints are rewritten through the map, so a template transition X to Y becomes
                // X' to Y' for the new ids; an endpoint missing from the map throws
                // KeyNotFoundException.
                foreach (var transition in template.Plan.Transitions)
                {
                    var activityTransition = new ActivityTransition
                    {
                        IdPlan = guidPlan,
                        IdActivityFrom = activitiesFromTemplate[transition.idActivityFrom],
                        IdActivityTo = activitiesFromTemplate[transition.idActivityTo]
                    };
                    transitions.Add(activityTransition);
                }

                // CreateTransitionsPlan clears the new plan's transitions first, then stores these
                // with fresh Ids; no transitions are created when the template has no activities.
                CreateTransitionsPlan(guidPlan, transitions);
            }

            return guidPlan;
        }

        /// <summary>
        /// Gets the templates list
        /// </summary>
        /// <param name="parentWorkitem"></param>
        /// <returns></returns>
        public List<PlanTemplate> GetPlansTemplate(Guid? parentWorkitem)
        {
            if (parentWorkitem != null)
            {
                // The parent work item is resolved to its task id and then to that task's Guid,
                // the same kind of key SavePlanTemplate stores for contextualized templates.
                var idWorkItemPlan = _planMetadataManager.GetIdTaskWorkItemPlan((Guid)parentWorkitem);
                var guidWorkitemType = _planMetadataManager.GetGuidFromId("TASK", "idTask", "guidTask", idWorkItemPlan);
                return _planMetadataManager.GetPlansTemplate(guidWorkitemType);
            }

            // Without a parent work item, null is passed as the work item type filter.
            return _planMetadataManager.GetPlansTemplate(null);
        }
    }
}
