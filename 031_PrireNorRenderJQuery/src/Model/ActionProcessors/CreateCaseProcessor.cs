namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    using PrireNor.Authentication;
    using PrireNor.Defs.EntityManager.Entities;
    using PrireNor.PAL;
    using PrireNor.Render.JQuery.Model.Request;
    using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
    using PrireNor.WFES;
    using PrireNor.WFES.ProcessEngine;
    using PrireNor.WFES.ProcessEngine.Entities;
    using PrireNor.PAL.Util;
    using Prirenor.Injection;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;

    /// <summary>
    /// Creates a case in the process engine scenario.
    /// </summary>
    internal class CreateCaseProcessor : ActionHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateCaseProcessor"/> class. 
        /// </summary>
        internal CreateCaseProcessor()
        {
        }

        /// <summary>
        /// Process the action for this current request info.
        /// Create a case for the indicated process instance in the scope context.
        /// </summary>
        /// <param name="requestInfo">
        /// Request info
        /// </param>
        /// <returns>
        /// New request info image
        /// </returns>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            // Both casts must succeed. A null start scope context or a non-create request throws
            // below, so this handler must follow the loading of the start scope.
            StartScopeContext startScopeContext = requestInfo.RequestContext.CurrentScopeContext as StartScopeContext;
            CreateCaseRequestInfo createCaseRequest = requestInfo as CreateCaseRequestInfo;
            // Zero stands for "no parent case" when the start scope has no parent scope.
            int parentIdCase = 0;

            if (startScopeContext.CurrentScope.ParentScope != null)
            {
                parentIdCase = startScopeContext.CurrentScope.ParentScope.IdCase;
            }

            Case wfeCase = ServiceLocator.GlobalLazyComponentForLegacyCode<IProcessEngineManager>.Service.CreateCaseWithParent(startScopeContext.IdProcess, requestInfo.Credential, startScopeContext.CurrentScope, parentIdCase);

            // The new case id and number are written back to the request, so that later steps and
            // the response can refer to the created case.
            createCaseRequest.IdCase = wfeCase.Id;
            createCaseRequest.CaseNumber = wfeCase.RadNumber;

            return requestInfo;
        }
    }
}
