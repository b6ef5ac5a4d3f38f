/*
 * Runs a process-type data trigger by starting a workflow case. RunAction loads the administrator
 * credential, finds the workflow class for the object id, builds that class's initial scope and
 * entity id, and parses the data string as a work item id. With the credential pushed onto the
 * operation cache, it maps admin-scope values into the new scope and creates the case. The finally
 * block pops and unregisters the cache even when case creation fails.
 */
using System;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using PrireNor.Cache;
using PrireNor.PAL;
using PrireNor.Scheduler.JobsMetadataExecution.DataTrigger;
using PrireNor.Web.Interfaces.ScopeMapping;
using PrireNor.WFES.ProcessEngine;

namespace PrireNor.Scheduler.JobsMetadataExecution.Implementations.DataTrigger
{
    internal class DataTriggerProcessRunner : IActionExecution
    {
        private readonly IProcessEngineManager _processEngineManager;
        private readonly IScopeManager _scopeManager;
        private readonly IScopeMapping _scopeMapping;
        private readonly IAuthenticationService _authenticationService;
        private const string CacheKey = "CURRENT_CREDENTIAL";

        public DataTriggerProcessRunner(IProcessEngineManager processEngineManager, IScopeManager scopeManager, IScopeMapping scopeMapping, IAuthenticationService authenticationService)
        {
            _processEngineManager = processEngineManager;
            _scopeManager = scopeManager;
            _scopeMapping = scopeMapping;
            _authenticationService = authenticationService;
        }

        public void RunAction(Guid objectId, IScopeable adminScope, string data)
        {
            CCredential credential = _authenticationService.LoadAdmonCredential() as CCredential;

            // create case from process class
            int idWfClass = _processEngineManager.GetIdWfClass(objectId);
            IScopeable initialProcessScope = _scopeManager.createIntitialProcessScope(idWfClass, 0, 0);
            int entityId = _processEngineManager.GetProcessEntityId(idWfClass, credential);
            // Parsed before the try, so null or non-numeric data throws before the operation cache
            // is registered.
            long idWorkItem = long.Parse(data);
            try
            {
                // The credential is pushed under CURRENT_CREDENTIAL before mapping and case
                // creation; the finally block undoes both steps in reverse order.
                CCacheManager.RegisterOperationCache();
                CCacheManager.OperationCache.PushState(CacheKey, credential);
                _scopeMapping.MapXPaths(adminScope, initialProcessScope, entityId);
                CreateCase(credential, idWfClass, initialProcessScope, idWorkItem);
            }
            finally
            {
                CCacheManager.OperationCache.PopState(CacheKey);
                CCacheManager.UnregisterOperationCache();
            }
        }

        private void CreateCase(CCredential credential, int idWfClass, IScopeable initialProcessScope, long idWorkItem)
        {
            // A positive work item id makes the new case a child of the case that owns the item;
            // for example, data "42" looks up the case of work item 42. A value of 0 or less
            // creates a standalone case.
            if (idWorkItem > 0)
            {
                int idCase = _processEngineManager.GetIdCaseByIdWorkItem(idWorkItem);
                _processEngineManager.CreateCaseWithParent(idWfClass, credential, initialProcessScope, idCase);
            }
            else
            {
                _processEngineManager.CreateCase(idWfClass, credential, initialProcessScope);
            }
        }
    }
}
