/*
 * Makes sure a start form's scope context has a scope before later processors use it. When the
 * context is a StartScopeContext with no scope yet, the scope comes from one of two sources. If
 * the request values hold "h_idstartscope", the scope with that id is loaded. Otherwise a new
 * initial process scope is created for the process and parent scope. A context that already has a
 * scope, or that is not a start context, is left as it is.
 */
namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    using PrireNor.PAL;
    using PrireNor.Render.JQuery.Model.Request;
    using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
    using PrireNor.Render.JQuery.Trace;
    using PrireNor.WFES;
    using System.Collections.Generic;
    using Prirenor.Injection;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;

    /// <summary>
    /// Loads the scope of the start form
    /// </summary>
    internal class LoadStartScopeProcessor : ActionHandler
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
            log.LogParameters("LoadStartScopeProcessor", new object[] { requestInfo });

            StartScopeContext startScopeContext = requestInfo.RequestContext.CurrentScopeContext as StartScopeContext;

            // A scope already set on the context is kept, so repeated calls don't replace it.
            if (startScopeContext != null && startScopeContext.CurrentScope == null)
            {
                IScopeable currentScope = null;
                Dictionary<string, object> requestValues = requestInfo.RequestContext.ContextValues;
                if (!requestValues.ContainsKey("h_idstartscope"))
                {
                    // A start form loaded for the first time has no scope id in its values, so a
                    // fresh initial scope is built here.
                    currentScope = this._scopeManager.createIntitialProcessScope(startScopeContext.IdProcess, 0, startScopeContext.IdParentScope);
                }
                else
                {
                    // The posted id is converted to int and then widened to long, so a value
                    // beyond the int range throws here.
                    currentScope = this._scopeManager.getScope((long)System.Convert.ToInt32(requestValues["h_idstartscope"]));
                }

                startScopeContext.CurrentScope = currentScope;
            }

            log.LogReturnValue("LoadStartScopeProcessor", requestInfo);

            // Return the request info ok!
            return requestInfo;
        }
    }
}
