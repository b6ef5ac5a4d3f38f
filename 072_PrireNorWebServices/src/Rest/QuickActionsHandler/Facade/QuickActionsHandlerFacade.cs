/*
 * Turns the quick actions configured for a workflow task into value objects and JSON for the REST
 * layer. Every entry point first reduces its input to a task Guid, whether it starts from a
 * numeric task id, a case and work item, or a Guid. GetQuickActionsByGuidTask then uses the
 * service's setting to choose between the process-wide cache and a direct metadata read. Both
 * paths load the flow element catalog for that Guid, take its first ActivityQuickAction and map
 * the enabled actions. Besides the injected service, the only shared state is the global cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using PrireNor.Cache;
using PrireNor.Web.Interfaces.QuickAction;
using PrireNor.Web.Interfaces.QuickAction.Model;
using PrireNor.Web.Services.Rest.QuickActionsHandler.Service;
using Prirenor.UtilCommon.JSON;
using PrireNor.Authentication;
using PrireNor.Defs;
using Prirenor.Metadata.Rules.QuickActions;
using PrireNor.WFES;

namespace PrireNor.Web.Services.Rest.QuickActionsHandler.Facade {
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class QuickActionsHandlerFacade : IQuickActionManager {
        // Get Acitities for List Task guid
        private IQuickActionsServices _quickActionsServices;

        /// <summary>
        /// Receives the service that performs every metadata, workflow and resource lookup this
        /// class needs.
        /// </summary>
        public QuickActionsHandlerFacade(IQuickActionsServices quickActionsServices) {
            this._quickActionsServices = quickActionsServices;
        }

        /// <summary>
        /// Builds one flat array for several tasks in the set's enumeration order, with every
        /// action object tagged with its idTask so callers can group them; a task with no actions
        /// adds nothing.
        /// </summary>
        public JSONArray GetActionsByListIdTask(HashSet<int> listIdTask) {
            JSONArray array = new JSONArray();
            foreach (var idTask in listIdTask) {
                var quick = this.GetActionsByIdTask(idTask);
                this.GetElementsQuickAction(array, quick, idTask);
            }

            return array;
        }

        public List<QuickActionVO> GetActionsByGuidTask(Guid guidTask) {
            return this.GetQuickActionsByGuidTask(guidTask);
        }
        /// <summary>
        /// Resolves the numeric id to the task record only to read its Guid, then follows the Guid
        /// path.
        /// </summary>
        public List<QuickActionVO> GetActionsByIdTask(int idTask) {
            // Get ctask by Id
            var currenTask = this._quickActionsServices.GetCTask(idTask);

            // Get Guid
            return this.GetActionsByGuidTask(currenTask.Guid);
        }

        /// <summary>
        /// The credential is passed on through an as-cast, so a credential of any type other than
        /// CCredential reaches the service as null.
        /// </summary>
        public List<QuickActionVO> GetActionsByWorkItem(int idCase, long idWorkItem, ICredential credential) {
            // Get guid by idCase
            var guid = this._quickActionsServices.GetGuidTaskFromWorkItem(credential as CCredential, idCase, idWorkItem);

            return this.GetQuickActionsByGuidTask(guid);
        }

        /// <summary>
        /// Appends one JSON object per value object to the caller's array, writing both Guids as
        /// strings and copying the action names into a nested array.
        /// </summary>
        private void GetElementsQuickAction(JSONArray array, List<QuickActionVO> quick, int idTask) {
            // Iterate through the activities quick actions
            foreach (var activity in quick) {
                var jsonActivity = new JSONObject();
                jsonActivity.put("idTask", idTask);
                jsonActivity.put("guidRule", activity.GuidRule.ToString());
                jsonActivity.put("guid", activity.GuidAction.ToString());
                jsonActivity.put("label", activity.Label);
                jsonActivity.put("actions", GetActionArrays(activity.Actions));
                array.Add(jsonActivity);
            }
        }

        /// <summary>
        /// A null list gives an empty array, so every object in the output carries an actions
        /// array.
        /// </summary>
        private static JSONArray GetActionArrays(List<string> actions) {
            // Get actions form each quickAction
            if (actions == null) {
                return new JSONArray();
            }

            var ja1 = new JSONArray();
            foreach (var s in actions) {
                ja1.Add(s);
            }

            return ja1;
        }

        /// <summary>
        /// When GetQuickActionFromCache returns false the cached lookup is used; when it returns
        /// true every call reads the metadata directly.
        /// </summary>
        private List<QuickActionVO> GetQuickActionsByGuidTask(Guid guidTask) {
            // Validate if we need to update the cache per task
            if (!this._quickActionsServices.GetQuickActionFromCache()) {
                return GetQuickActioWithCache(guidTask);
            }

            return GetQuickActionFromDatabase(guidTask);
        }

        /// <summary>
        /// Get Quick Actions from database
        /// </summary>
        /// <param name="guidTask"></param>
        /// <returns></returns>
        private List<QuickActionVO> GetQuickActionFromDatabase(Guid guidTask) {
            // Stays empty when the catalog is missing, has no Id, has no ActivityQuickAction
            // child, or that child lists no actions.
            List<QuickActionVO> quickActions = new List<QuickActionVO>();

            // Get FlowElementCatalog
            var cross = this._quickActionsServices.GetFlowElementCatalogFromGuidTask(guidTask);

            if (cross != null)
            {
                if (cross.Id.HasValue)
                {
                    // Get ActivityQuickAction Guid Element
                    var activitiesQuick = this._quickActionsServices.GetActivityActions(cross.Id.Value).FirstOrDefault();

                    // Get quick actions from Activities Value
                    if (activitiesQuick != null && activitiesQuick.Actions.Count > 0)
                    {
                        // Only the first ActivityQuickAction returned for the catalog is mapped.
                        ConvertActivityQuickActionToInbox(activitiesQuick, quickActions);
                    }

                }
            }

            return quickActions;
        }

        private List<QuickActionVO> GetQuickActioWithCache(Guid guidTask) {
            // Entries live in the global cache region QuickActions, keyed by the task Guid as
            // text, and a null entry counts as a miss.
            var quik = CCacheManager.GlobalCache.GetData("QuickActions", guidTask.ToString());
            if (quik == null) {
                List<QuickActionVO> quickActions = new List<QuickActionVO>();
                // Get FlowElementCatalog
                var cross = this._quickActionsServices.GetFlowElementCatalogFromGuidTask(guidTask);

                if (cross != null) {
                    if (cross.Id.HasValue) {
                        // Get ActivityQuickAction Guid Element
                        var activitiesQuick = this._quickActionsServices.GetActivityActions(cross.Id.Value).FirstOrDefault();

                        // Get quick actions from Activities Value
                        if (activitiesQuick != null && activitiesQuick.Actions.Count > 0) {
                            ConvertActivityQuickActionToInbox(activitiesQuick, quickActions);
                        }
                    }
                }

                // The result is stored even when it is empty, so a task without quick actions is
                // also answered from the cache on later calls.
                CCacheManager.GlobalCache.Add("QuickActions", guidTask.ToString(), quickActions);
                return quickActions;
            }

            return (List<QuickActionVO>)quik;
        }

        /// <summary>
        /// Maps only actions whose Enable flag is set. GuidRule is null when the button rule has no
        /// Baref, Actions falls back to an empty list, and Label comes from the service's resource
        /// lookup.
        /// </summary>
        private void ConvertActivityQuickActionToInbox(ActivityQuickAction activitiesQuick, List<QuickActionVO> quickActions) {
            // Iterate is ActivitiesQuick value to set inbox structure 
            foreach (var activity in activitiesQuick.Actions.Where(elem => elem.Enable)) {
                quickActions.Add(new QuickActionVO() {
                    GuidAction = activity.Id,
                    GuidRule = activity.ButtonRule.Baref?.Ref.Guid,
                    Actions = activity.Actions ?? new List<string>(),
                    Label = this._quickActionsServices.GetResourceFromQuickAction(activitiesQuick, activity)
                });
            };
        }
    }
}
