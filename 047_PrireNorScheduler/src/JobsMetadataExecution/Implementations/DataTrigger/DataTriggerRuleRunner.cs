using System;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using PrireNor.Cache;
using PrireNor.PAL;
using PrireNor.Scheduler.JobsMetadataExecution.DataTrigger;
using PrireNor.Web.Interfaces.BusinessRules;
using PrireNor.WFES.ProcessEngine;

namespace PrireNor.Scheduler.JobsMetadataExecution.Implementations.DataTrigger
{
    /// <summary>
    /// Evaluates a business rule against the admin scope inside a checkpoint, committing on
    /// success.
    /// </summary>
    internal class DataTriggerRuleRunner : IActionExecution
    {
        private readonly IRuleManager _ruleManager;
        private readonly IProcessEngineManager _processEngineManager;
        private readonly IAuthenticationService _authenticationService;
        private const string CacheKey = "CURRENT_CREDENTIAL";

        public DataTriggerRuleRunner(IRuleManager ruleManager, IProcessEngineManager processEngineManager, IAuthenticationService authenticationService)
        {
            _ruleManager = ruleManager;
            _processEngineManager = processEngineManager;
            _authenticationService = authenticationService;
        }

        /// <summary>
        /// Any exception rolls the scope back and is rethrown, so callers see a failure from
        /// the rule.
        /// </summary>
        public void RunAction(Guid objectId, IScopeable adminScope, string data)
        {
            try
            {
                // Load credential
                CCredential credential = _authenticationService.LoadAdmonCredential() as CCredential;
                CCacheManager.RegisterOperationCache();
                CCacheManager.OperationCache.PushState(CacheKey, credential);
                // The checkpoint must come before evaluation so RollBack can undo the rule's
                // changes.
                adminScope.checkPoint();

                //Get Initial Scope (new dAction process for Scope Evaluation)
                var oInitialScope = _processEngineManager.GetInitialScopeApi(credential, adminScope);

                //Eval rule
                _ruleManager.EvalRule(objectId, adminScope, string.Empty, credential, oInitialScope, 0, string.Empty);
                adminScope.commitData();
            }
            catch (Exception)
            {
                // The rule's changes are undone and the failure goes on to the trigger processor,
                // which logs it and retries the trigger.
                adminScope.RollBack();
                throw;
            }
            finally
            {
                // Runs even on failure; if the credential load throws before registration, popping
                // may run without a prior push.
                CCacheManager.OperationCache.PopState(CacheKey);
                CCacheManager.UnregisterOperationCache();
            }
        }
    }
}
