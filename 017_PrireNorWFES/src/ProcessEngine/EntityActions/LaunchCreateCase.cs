/*
 * Creates a case in the process engine for a CreateCase entity action.
 */
using PrireNor.WFES.ProcessEngine;
using Prirenor.Web.Interfaces.ProcessEngine.Models;
using Prirenor.Injection.Attributes;

namespace  Prirenor.WFES.ProcessEngine.EntityActions
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class LaunchCreateCase : IEntityActions
    {
        private readonly IProcessEngineManager _processEngineManager;

        public LaunchCreateCase(IProcessEngineManager processEngineManager)
        {
            this._processEngineManager = processEngineManager;
        }

        public void Execute(ActionInfo actionInfo)
        {
            // The accumulated context decides which call is made. A context is present when the
            // case starts from data collected so far.
            if (actionInfo.AccumulatedContext != null)
            {
                _processEngineManager
                    .CreateCase(actionInfo.IdWfClass, actionInfo.Credential, actionInfo.AccumulatedContext);
            }
            else
            {
                // Without a context, the new case is created under the given parent case and work
                // item, using the given case scope.
                _processEngineManager
                    .CreateCaseWithParent(actionInfo.IdWfClass, actionInfo.Credential,
                            actionInfo.CaseScope, actionInfo.IdParentCase, actionInfo.IdParentWorkitem);
            }
        }
    }
}
