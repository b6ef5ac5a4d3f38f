namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    using System;
    using PrireNor.Authentication;
    using PrireNor.PAL;
    using PrireNor.PAL.Util;
    using PrireNor.Render.JQuery.Model.Request;
    using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
    using PrireNor.Render.JQuery.Trace;
    using System.Collections.Generic;
    using System.Linq;
    using PrireNor.Web.Interfaces.ScopeMapping;
    using PrireNor.WFES;
    using PrireNor.Defs.WFES;
    using Prirenor.Injection;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;

    /// <summary>
    /// Copies extra XPaths from a case's scope into the current form scope. ProcessAction acts only
    /// when the request values hold both "h_additionalxpaths" and "h_idcase". It first finds the
    /// source scope with GetScopeable, from the named work item if one is given and otherwise from
    /// the case. It then sets the root of the request's XPath context on the current scope if that
    /// root is missing. Finally it hands the comma-separated XPath list to IScopeMapping, using one
    /// overload for a start context and another for an entity context.
    /// </summary>
    internal class MapXPathsProcessor: ActionHandler
    {
        /// <summary>
        ///     The log.
        /// </summary>
        private static RenderTrace log = new RenderTrace(typeof(NewCaseProcessor));
        /// <summary>
        /// Resolved once for each processor instance from the service locator.
        /// </summary>
        private IScopeManager _scopeManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service;

        /// <summary>
        ///     Process the action for this current request info.
        /// </summary>
        /// <param name="requestInfo">
        ///     Request info
        /// </param>
        /// <returns>
        ///     New request info image.
        /// </returns>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            log.LogParameters("MapXPathsProcessor", new object[] { requestInfo });

            ScopeContext scopeContext = requestInfo.RequestContext.CurrentScopeContext;

            // A request with no scope context is returned untouched.
            if (scopeContext != null)
            {
                Dictionary<string, object> requestValues = requestInfo.RequestContext.ContextValues;

                if (requestValues.ContainsKey("h_additionalxpaths") && requestValues.ContainsKey("h_idcase"))
                {
                    // Only the source scope is found at this step; mapping happens further down.
                    IScopeable scopeable = this.GetScopeable(requestValues);

                    // Set the root of the xpath context in the current scope
                    if (requestInfo.XPathContext.Length > 0)
                    {
                        // Takes the first dotted segment, so a context of "Customer.Address" gives
                        // the root "Customer".
                        string rootXPath = requestInfo.XPathContext.Split('.')[0];
                        // The cast assumes the current scope implements IXPathable and throws
                        // InvalidCastException if it doesn't.
                        IXPathable currentScope = (IXPathable)scopeContext.CurrentScope;
                        // An existing root value on the current scope is never overwritten.
                        if (currentScope.getXPath(rootXPath) == null)
                        {
                            // Takes the root's value from the source scope if it has one, and
                            // otherwise a new entity key built for the root XPath.
                            currentScope.setXPath(rootXPath, (object)((IXPathable)scopeable).getXPath(rootXPath) ?? (object)BAKeyGenerator.getEntityKey(rootXPath));
                        }
                    }
                    
                    // Get the additional xpaths
                    List<string> additionalXPaths = requestValues["h_additionalxpaths"].ToString().Split(',').ToList();

                    // Map the xpaths only start form
                    StartScopeContext sfContext = requestInfo.RequestContext.CurrentScopeContext as StartScopeContext;
                    // Only a start context passes the XPath context to the mapper.
                    if (sfContext != null)
                    {
                        ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeMapping>.Service.MapXPaths(scopeable, sfContext.CurrentScope, additionalXPaths, requestInfo.XPathContext);
                    }
                    
                    // A context can match both checks only if its type derives from both, so
                    // usually one of the two mappings runs.
                    EntityScopeContext endScopeContext = requestInfo.RequestContext.CurrentScopeContext as EntityScopeContext;
                    if (endScopeContext != null)
                    {
                        // The entity mapping is given the entity id in place of the XPath context.
                        ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeMapping>.Service.MapXPaths(scopeable, endScopeContext.CurrentScope, endScopeContext.IdEntity, additionalXPaths);
                    }
                }
            }

            log.LogReturnValue("LoadStartScopeProcessor", requestInfo);

            // Return the request info ok!
            return requestInfo;
        }

        /// <summary>
        /// Finds the scope that XPaths are read from: the scope of the posted work item when that
        /// work item is among the case's current work items, and otherwise the case scope.
        /// </summary>
        private IScopeable GetScopeable(Dictionary<string, object> requestValues)
        {
            if (requestValues.ContainsKey("h_idworkitem"))
            {
                int idCurrentWi = Convert.ToInt32(requestValues["h_idworkitem"]);
                int idCase = Convert.ToInt32(requestValues["h_idcase"]);
                // The process instance is loaded with a null credential.
                var process = CProcessManager.getProcessInstance((CCredential)null, (idCase));
                CWorkItem currentWi = null;
                var workItems = process.CurrentWorkItems.Cast<CWorkItem>().Where(workItem => workItem.Id == idCurrentWi);
                // Should several work items match the id, the last one wins.
                foreach (var workItem in workItems)
                {
                    currentWi = workItem;
                }

                // A work item without a scope gets one built for its process and stored on it, so
                // later reads reuse it.
                if (currentWi != null && currentWi.Scope == null)
                {
                    currentWi.Scope = PrireNor.WFES.ProcessEngine.PlanBoard.ScopeableFactory.GetScopeable(currentWi.Process, currentWi);
                }

                if (currentWi != null)
                {
                    return currentWi.Scope;
                }
                // Used when the posted work item is not among the case's current work items.
                return _scopeManager.getCaseScope(Convert.ToInt32(requestValues["h_idcase"]));
            }
            else
            {
                // With no work item id posted, the case scope is the only source.
                return _scopeManager.getCaseScope(Convert.ToInt32(requestValues["h_idcase"]));
            }
        }
    }
}
