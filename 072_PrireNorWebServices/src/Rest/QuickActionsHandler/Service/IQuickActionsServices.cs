/*
 * Resolves the quick actions for a case work item. The signatures chain: a task Guid from the case
 * and work item, then its FlowElementCatalog, then the activity quick actions for a flow element
 * Guid, then a resource string for one action.
 */
using PrireNor.Authentication;
using PrireNor.WFES;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Metadata.Rules.QuickActions;
using System;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.QuickActionsHandler.Service
{
    public interface IQuickActionsServices
    {
        CTask GetCTask(int idTask);
        Guid GetGuidTaskFromWorkItem(CCredential credential, int idCase, long workitem);
        bool GetQuickActionFromCache();
        FlowElementCatalog GetFlowElementCatalogFromGuidTask(Guid guidTask);
        List<ActivityQuickAction> GetActivityActions(Guid guidFlowElement);
        string GetResourceFromQuickAction(ActivityQuickAction activitiesQuick, QuickAction activity);
    }
}
