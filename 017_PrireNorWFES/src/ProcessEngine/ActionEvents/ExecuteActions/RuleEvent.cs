/*
 * Evaluates the rule the action references, with the work item and its rule properties as
 * arguments. The result is not used, so the rule runs only for its effects.
 */
using PrireNor.Web.Interfaces.BusinessRules;
using Prirenor.Metadata.ProcessEngine.ActionEvents;

namespace PrireNor.WFES.ProcessEngine.ActionEvents.ExecuteActions
{
    public class RuleEvent : IActionEvent
    {
        private readonly IRuleManager _ruleManager;

        public RuleEvent(IRuleManager ruleManager)
        {
            _ruleManager = ruleManager;
        }

        public void Execute(EventAction eventAction, ICAPIWorkItem apiWorkItem)
        {
            _ruleManager.EvalRule(eventAction.Reference, new object[] { apiWorkItem, apiWorkItem.RuleProperties }, null);
        }
    }
}
