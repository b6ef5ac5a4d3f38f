/*
 * Keeps plans, their activities and their activity transitions in a cache in front of the plan
 * data-access layer. Reads check the cache by prefix and id first, load from the data layer on a
 * miss and store non-null results. Writes go to the data layer first and then drop or replace the
 * affected cache entries. The prefix "ACTP" holds two kinds of entry: a single activity keyed by
 * its own id, and a plan's activity list keyed by the plan id, so changing an activity also drops
 * its plan's list. Names and descriptions loaded from the data layer are XML-escaped on several
 * read paths.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Cache;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.Plans.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using Filter = PrireNor.Web.Interfaces.Rest.Filter;

namespace PrireNor.WFES.ProcessEngine.PlanBoard
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    public class PlanMetadataManager : IPlanMetadataManager
    {
        /// <summary>
        /// Entries are addressed by a prefix and a string id: PLAN (plan), TRAP (plan transitions),
        /// ACTP (activity or plan activity list), ACIP, TSK and isDecontextualizedPlan.
        /// </summary>
        private readonly ICacheManager _cacheManager;
        private readonly IPlanManagerDA _planManagerDA;
        private readonly IBLWFES _BLWFES;

        public PlanMetadataManager(ICacheManager cacheManager, IPlanManagerDA planManagerDA, IBLWFES bLWFES)
        {
            _cacheManager = cacheManager;
            _planManagerDA = planManagerDA;
            _BLWFES = bLWFES;
        }

        #region Create

        public void CreatePlan(Plan plan)
        {
            _planManagerDA.CreatePlan(plan);
            // The plan is cached exactly as passed, without the escaping applied on loads.
            this.SaveGlobalCache("PLAN", plan.Id.ToString(), plan);
        }

        public void CreateTransitionPlan(List<ActivityTransition> transitionsPlan)
        {
            _planManagerDA.CreateTransitionPlan(transitionsPlan);
            // All transitions are cached under the plan id of the first one; an empty list makes
            // the indexer throw.
            this.SaveGlobalCache("TRAP", transitionsPlan[0].IdPlan.ToString(), transitionsPlan);
        }

        public void CreateActivityPlan(Activity activity)
        {
            _planManagerDA.CreateActivityPlan(activity);
            this.SaveGlobalCache("ACTP", activity.Id.ToString(), activity);
            // The plan's cached activity list is dropped so that the next GetActivitiesPlan
            // reloads it with the new activity.
            if (_cacheManager.GetData<List<Activity>>("ACTP", activity.IdPlan.ToString()) != null)
            {
                _cacheManager.Remove("ACTP", activity.IdPlan.ToString());
            }
        }

        #endregion

        #region Update

        public void UpdatePlan(Plan plan)
        {
            _planManagerDA.UpdatePlan(plan);
            var planCache = _cacheManager.GetData<Plan>("PLAN", plan.Id.ToString());

            // The cache is refreshed only when the plan was already cached; otherwise nothing is
            // stored.
            if (planCache != null)
            {
                _cacheManager.Remove("PLAN", plan.Id.ToString()); ;
                this.SaveGlobalCache("PLAN", plan.Id.ToString(), plan);
            }
        }

        public void ResetCachePlan(string guidPlan)
        {
            // Only clears the cache entry; the data layer is untouched.
            _cacheManager.Remove("PLAN", guidPlan);
        }

        public void UpdateActivityPlan(Activity activity)
        {
            _planManagerDA.UpdateActivityPlan(activity);
            // The old cached copy must be read before it is removed below, because the
            // AllowEdition comparison needs the previous value.
            var activityCache = _cacheManager.GetData<Activity>("ACTP", activity.Id.ToString());

            UpdateAllowEditionOnPlans(activityCache, activity);

            if (activityCache != null)
            {
                _cacheManager.Remove("ACTP", activity.Id.ToString()); ;
            }
            // The plan, its transitions, its activity list and the TSK entry keyed by the activity
            // id are all dropped so they reload with the change.
            _cacheManager.Remove("PLAN", activity.IdPlan.ToString());
            _cacheManager.Remove("TRAP", activity.IdPlan.ToString());
            _cacheManager.Remove("ACTP", activity.IdPlan.ToString());
            _cacheManager.Remove("TSK", activity.Id.ToString());
            this.SaveGlobalCache("ACTP", activity.Id.ToString(), activity);
        }

        private void UpdateAllowEditionOnPlans(Activity activityCache, Activity activity)
        {
            // Cascades only when edition is switched off: either nothing was cached and the new
            // value is false, or the cached value was true and the new one is false. A cached
            // false followed by a new false does not cascade.
            if (activityCache == null && activity.AllowEdition == false ||
                activityCache != null && activityCache.AllowEdition == true && activity.AllowEdition == false)
            {
                UpdateChildDependences(activity.Id);
            }
        }

        private void UpdateChildDependences(Guid idActivity)
        {
            // Only children that still allow edition are fetched, so the recursion stops at
            // branches already locked.
            var activitiesList = _planManagerDA.GetActivitiesByActivityParentWhereAllowEditionTrue(idActivity);

            if (activitiesList.Any())
            {
                foreach (var item in activitiesList)
                {
                    item.AllowEdition = false;
                    // Each child goes through the full UpdateActivityPlan, which saves it,
                    // invalidates caches and cascades again to its own children, so the lock
                    // spreads down the whole subtree.
                    this.UpdateActivityPlan(item);
                }
            }
        }

        public void UpdateActivityItems(Guid idActivity, string jsonItems)
        {
            _planManagerDA.UpdateActivityItems(idActivity, jsonItems);
            // The activity's own cached copy is dropped so it reloads after the items change.
            var activitiesItemsCache = _cacheManager.GetData<Activity>("ACTP", idActivity.ToString());
            if (activitiesItemsCache != null)
            {
                _cacheManager.Remove("ACTP", idActivity.ToString());
            }
            // Only the id is known here, so the activity is reloaded from the data layer to find
            // which plan's activity list to drop; if it is not found, the plan list stays cached.
            var activity = _planManagerDA.GetActivity(idActivity);
            if (activity != null)
            {
                var activityPlanCache = _cacheManager.GetData<List<Activity>>("ACTP", activity.IdPlan.ToString());
                if (activityPlanCache != null)
                {
                    _cacheManager.Remove("ACTP", activity.IdPlan.ToString());
                }
            }
        }

        #endregion

        #region Get

        public Plan GetPlan(Guid idPlan)
        {
            var plan = _cacheManager.GetData<Plan>("PLAN", idPlan.ToString());
            if (plan == null)
            {
                plan = _planManagerDA.GetPlan(idPlan);
                // Name and description are XML-escaped before caching, so cached and returned
                // plans always hold escaped text. Example: "A&B" becomes "A&amp;B".
                this.SanityPlan(plan);
                this.SaveGlobalCache("PLAN", idPlan.ToString(), plan);
            }

            return plan;
        }

        public List<Plan> GetPlans(List<Filter> filters)
        {
            var plans = _planManagerDA.GetPlans(filters);

            // Not cached; every plan is escaped in place on each call.
            return plans.Select(plan => SanityPlan(plan)).ToList();
        }

        public List<ActivityTransition> GetTransitionsPlan(Guid idPlan)
        {
            var transitionsPlanCache = _cacheManager.GetData<List<ActivityTransition>>("TRAP", idPlan.ToString());
            if (transitionsPlanCache == null)
            {
                transitionsPlanCache = _planManagerDA.GetTransitionsPlan(idPlan);

                // Empty results are not cached, so a plan without transitions reaches the data
                // layer on every call.
                if (transitionsPlanCache.Count > 0)
                {
                    this.SaveGlobalCache("TRAP", idPlan.ToString(), transitionsPlanCache);
                }
            }

            return transitionsPlanCache;
        }

        public List<Activity> GetActivitiesPlan(Guid idPlan)
        {
            var activityPlanCache = _cacheManager.GetData<List<Activity>>("ACTP", idPlan.ToString());
            if (activityPlanCache == null)
            {
                activityPlanCache = _planManagerDA.GetActivitiesPlan(idPlan);

                if (activityPlanCache.Count > 0)
                {
                    // Escaping happens only for non-empty lists, just before they are cached;
                    // cache hits return the already escaped list.
                    activityPlanCache = activityPlanCache.Select(activity => SanityActivity(activity)).ToList();
                    this.SaveGlobalCache("ACTP", idPlan.ToString(), activityPlanCache);
                }
            }

            return activityPlanCache;
        }

        public List<Activity> GetActivitiesPlanForTemplate(Guid idPlan)
        {

            return this.GetActivitiesPlan(idPlan);

        }

        public Activity GetActivity(Guid idActivity)
        {
            var activityCache = _cacheManager.GetData<Activity>("ACTP", idActivity.ToString());
            if (activityCache == null)
            {
                activityCache = _planManagerDA.GetActivity(idActivity);

                // Unlike the list path, a single activity is cached as loaded, with no escaping; a
                // null result is not cached.
                this.SaveGlobalCache("ACTP", idActivity.ToString(), activityCache);
            }

            return activityCache;
        }
        public bool IsDecontextualizedPlanByIdCase(int idCase)
        {
            var isDecontextualizedCache = _cacheManager.GetData<bool?>("isDecontextualizedPlan", idCase.ToString());
            if (isDecontextualizedCache == null)
            {
                isDecontextualizedCache = _planManagerDA.IsDecontextualizedPlanByIdCase(idCase);
                // The flag is cached with an absolute expiry. Example: a setting of 30 makes the
                // entry expire 30 minutes after this first load, after which it is reloaded.
                var expTime = _BLWFES.GetCasesCacheExpiration();
                var expDate = DateTime.Now.AddMinutes(expTime);
                this.SaveGlobalCacheWithExpiration("isDecontextualizedPlan", idCase.ToString(), isDecontextualizedCache, expDate);
            }
            return isDecontextualizedCache.Value;
        }
        #endregion

        #region Delete

        public void DeleteActivity(Guid idActivity, Guid idPlan)
        {
            // After the data-layer delete, the activity entry, the plan's activity list, the
            // activity's ACIP list and the plan's transitions are dropped; each is removed only if
            // a read of the matching type finds it.
            _planManagerDA.DeleteActivityAll(idActivity, idPlan);
            if (_cacheManager.GetData<Activity>("ACTP", idActivity.ToString()) != null)
            {
                _cacheManager.Remove("ACTP", idActivity.ToString());
            }
            if (_cacheManager.GetData<List<Activity>>("ACTP", idPlan.ToString()) != null)
            {
                _cacheManager.Remove("ACTP", idPlan.ToString());
            }
            if (_cacheManager.GetData<List<ActivityItem>>("ACIP", idActivity.ToString()) != null)
            {
                _cacheManager.Remove("ACIP", idActivity.ToString());
            }
            if (_cacheManager.GetData<List<ActivityTransition>>("TRAP", idPlan.ToString()) != null)
            {
                _cacheManager.Remove("TRAP", idPlan.ToString());
            }
        }

        public void DeleteTransitionsPlan(Guid idPlan)
        {
            // Removes only the TRAP entry; the plan's activity entries stay in the cache.
            _planManagerDA.DeleteTransitionsPlan(idPlan);
            if (_cacheManager.GetData<List<ActivityTransition>>("TRAP", idPlan.ToString()) != null)
            {
                _cacheManager.Remove("TRAP", idPlan.ToString());
            }
        }
        #endregion

        #region Support Methods

        public long GetPlanScope(Guid idPlan)
        {
            return _planManagerDA.GetPlanScope(idPlan);
        }

        public int GetIdTaskWorkItemPlan(Guid idWorkItem)
        {
            return _planManagerDA.GetIdTaskWorkItemPlan(idWorkItem);
        }

        public int GetIdCasePlan(Guid idPlan)
        {
            return _planManagerDA.GetIdCasePlan(idPlan);
        }

        public Guid GetGuidFromId(string tableName, string columnIdName, string columnGuidName, int id)
        {
            // Id 0 maps to Guid.Empty without querying the data layer.
            if (id == 0)
            {
                return Guid.Empty;
            }
            return _planManagerDA.GetGuidFromId(tableName, columnIdName, columnGuidName, id);
        }

        public void ChangePlanState(List<Guid> idsPlan, PlanState planState)
        {
            _planManagerDA.ChangePlanState(idsPlan, planState);
            // Cached plans are dropped rather than updated, so the next GetPlan reloads them with
            // the new state.
            foreach (var item in idsPlan)
            {
                var planCache = _cacheManager.GetData<Plan>("PLAN", item.ToString());

                if (planCache != null)
                {
                    _cacheManager.Remove("PLAN", item.ToString()); ;
                }
            }
        }

        public void SavePlanTemplate(Guid idPlanTemplate, string namePlan, string jsonTemplate, Guid? idtask, bool isContextualized, string descriptionTemplate)
        {
            _planManagerDA.SavePlanTemplate(idPlanTemplate, namePlan, jsonTemplate, idtask, isContextualized, descriptionTemplate);
        }

        public PlanTemplate GetPlanTemplate(Guid idPlanTemplate)
        {
            return _planManagerDA.GetPlanTemplate(idPlanTemplate);
        }

        public List<PlanTemplate> GetPlansTemplate(Guid? idTask)
        {
            return _planManagerDA.GetPlansTemplate(idTask);
        }

        public ParentCaseInfo GetParentCaseInfo(Guid idPlan)
        {
            return _planManagerDA.GetParentCaseInfo(idPlan);
        }

        public ParentCaseInfo GetInfoFirstCase(Guid idPlan)
        {
            return _planManagerDA.GetInfoFirstCase(idPlan);
        }

        public Guid GetPlanParent(Guid idPlan)
        {
            return _planManagerDA.GetPlanParent(idPlan);
        }

        public List<Guid> GetIdChildPlan(Guid idPlan)
        {
            return _planManagerDA.GetIdChildPlan(idPlan);
        }

        #endregion

        public Plan GetFirstParentPlan(Guid idPlan)
        {
            // Reads the plan with the given id straight from the data layer, bypassing the cache,
            // and escapes it.
            var plan = _planManagerDA.GetPlan(idPlan);
            return SanityPlan(plan);
        }


        public int GetIdCase(Guid idPlan)
        {
            return _planManagerDA.GetIdCase(idPlan);
        }

        #region Private Methods

        /// <summary>
        /// Save an object in the global cache
        /// </summary>
        /// <param name="prefix">cache prefix</param>
        /// <param name="key">format guid to string</param>
        /// <param name="info">object to save</param>
        private void SaveGlobalCache(string prefix, string key, object info)
        {
            // Null values are not stored, so a later read misses and goes to the data layer again.
            if (info != null)
            {
                _cacheManager.Add(prefix, key, info);
            }
        }

        private void SaveGlobalCacheWithExpiration(string prefix, string key, object info, DateTime expiration)
        {
            if (info != null)
            {
                _cacheManager.Add(prefix, key, info, expiration);
            }
        }

        #endregion

        public bool AreActivitiesClosedForRunningPlan(Guid idPlan)
        {
            // Bypasses the activity cache. All returns true for a plan with no activities, so an
            // empty plan counts as closed.
            return _planManagerDA.GetActivitiesPlan(idPlan).All(a => a.WorkItemState == EWorkItemState.Completed);
        }

        /// <summary>
        /// Mutates the plan in place and returns the same object; null passes through.
        /// SecurityElement.Escape replaces &lt;, &gt;, &amp;, quote and apostrophe with XML
        /// entities; for example "a&lt;b" becomes "a&amp;lt;b".
        /// </summary>
        private Plan SanityPlan(Plan p){
            if (p != null)
            {
                if (!string.IsNullOrEmpty(p.Name))
                    p.Name = SecurityElement.Escape(p.Name);
                if (!string.IsNullOrEmpty(p.Description))
                    p.Description = SecurityElement.Escape(p.Description);
            }
            return p;
        }

        /// <summary>
        /// Applies the same escaping as SanityPlan to an activity's name and description.
        /// </summary>
        private Activity SanityActivity(Activity activity)
        {
            if (activity != null)
            {
                if (!string.IsNullOrEmpty(activity.Name))
                    activity.Name = SecurityElement.Escape(activity.Name);
                if (!string.IsNullOrEmpty(activity.Description))
                    activity.Description = SecurityElement.Escape(activity.Description);
            }
            return activity;
        }

        public DataTable GetActivityByParentWorkitem(Guid parentWorkItem)
        {
            return _planManagerDA.GetActivityByParentWorkitem(parentWorkItem);
        }
    }
}
