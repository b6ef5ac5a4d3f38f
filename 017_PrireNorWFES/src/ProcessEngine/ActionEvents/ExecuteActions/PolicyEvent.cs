using System;
using Prirenor.Metadata.ProcessEngine.ActionEvents;
using PrireNor.WFES.ProcessEngine.Policy;

namespace PrireNor.WFES.ProcessEngine.ActionEvents.ExecuteActions
{
    /// <summary>
    /// Class thar handles the business policies execution.
    /// </summary>
    internal class PolicyEvent : IActionEvent
    {
        private readonly IPolicyFacade _policyFacade;

        /// <summary>
        /// Initializes a new instance of the <see cref="PolicyEvent" /> class.
        /// </summary>
        /// <param name="policyFacade">The policy facade instance.</param>
        public PolicyEvent(IPolicyFacade policyFacade)
        {
            this._policyFacade = policyFacade;
        }

        #region IActionEvent Members

        /// <summary>
        /// Executes the specified eventAction.
        /// </summary>
        /// <param name="eventAction">The eventAction.</param>
        /// <param name="apiWorkItem">The Workitem.</param>
        /// <exception cref="System.Exception">The process must support scopes to use business policies</exception>
        public void Execute(EventAction eventAction, ICAPIWorkItem apiWorkItem)
        {
            // Policies are evaluated against the work item's scope, so processes without scopes
            // are rejected instead of evaluating with no scope.
            if (!apiWorkItem.SupportScopes)
            {
                throw new Exception("The process must support scopes to use business policies");
            }

            // The event reference identifies the policy to evaluate.
            this._policyFacade.Eval(eventAction.Reference, apiWorkItem, apiWorkItem.Scope);
        }

        #endregion IActionEvent Members
    }
}
