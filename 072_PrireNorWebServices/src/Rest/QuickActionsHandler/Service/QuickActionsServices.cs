/*
 * Supplies the lookups the quick-action facade relies on: task records from the process
 * definition, work items from the workflow engine facade, flow element catalogs and their
 * ActivityQuickAction children from the metadata manager, and labels from the resource catalog.
 * The cache setting is read once in the constructor and returned unchanged by
 * GetQuickActionFromCache.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Authentication;
using PrireNor.Cache;
using Prirenor.Metadata;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Metadata.Rules.QuickActions;
using PrireNor.Render.JQuery.Facade;
using PrireNor.Render.JQuery.View;
using PrireNor.Web.Services.Rest.QuickActionsHandler.Util;
using PrireNor.WFES;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Services.Rest.QuickActionsHandler.Service {
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class QuickActionsServices : IQuickActionsServices {
        private readonly IWFEFacade _wfeFacade;
        private readonly CProcessDefinition _processDefinition;
        private readonly bool quickActionFromCache;

        /// <summary>
        /// The workflow facade, the process definition and the setting are captured once per
        /// instance, so a changed setting only affects instances built afterwards.
        /// </summary>
        public QuickActionsServices() {
            this._wfeFacade = WFEFacade.GetInstance();
            this._processDefinition = new CProcessDefinition();
            this.quickActionFromCache = QuickActionsUtil.GetSettingQuickActionFromCache();
        }

        public CTask GetCTask(int idTask) {
            // Get Activity
            return this._processDefinition.getTask(idTask);
        }

        /// <summary>
        /// Loads the runtime work item for the case using the caller's credential and returns the
        /// Guid of the task it belongs to.
        /// </summary>
        public Guid GetGuidTaskFromWorkItem(CCredential credential, int idCase, long workitem) {
            // Get workitem
            var workItemRuntimeVO = this._wfeFacade.GetWorkItem(credential, idCase, workitem);

            // Get Guid 
            return workItemRuntimeVO.Task.Guid;
        }

        public bool GetQuickActionFromCache() {
            return quickActionFromCache;
        }

        /// <summary>
        /// The task Guid is used directly as the catalog id in the metadata lookup.
        /// </summary>
        public FlowElementCatalog GetFlowElementCatalogFromGuidTask(Guid guidTask) {
            // Get FlowElementCatalog
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service
                .GetById<FlowElementCatalog>(guidTask, LoadType.FullLoad);
        }

        /// <summary>
        /// Returns the ActivityQuickAction items whose parent is the given flow element; the facade
        /// keeps only the first.
        /// </summary>
        public List<ActivityQuickAction> GetActivityActions(Guid guidFlowElement) {
            // Get ActivityQuickAction bz GuidElement
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service
                .GetByParentId<ActivityQuickAction>(guidFlowElement, LoadType.FullLoad);
        }

        public string GetResourceFromQuickAction(ActivityQuickAction activitiesQuick, QuickAction activity) {
            // Get Label
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResourceOrEmpty(
                GenerateURIToResource(activitiesQuick, activity));
        }

        /// <summary>
        /// The resource key is the container id and the display name's I18 URI joined by a colon,
        /// so id X with URI Y gives X:Y.
        /// </summary>
        private static string GenerateURIToResource(ActivityQuickAction activitiesQuick, QuickAction activity) {
            return $"{activitiesQuick.Id}:{activity.DisplayName.I18.Uri}";
        }
    }
}
