/*
 * Decides whether a task's work item counts as assigned to everyone, from the task's assignation
 * rules and a business parameter. IsEveryOne returns false outright when the read-only-everyone
 * business setting is off or there are no preconditions. With more than one precondition on a
 * non-adhoc task, an EVERYONE precondition counts only if it has a rule that evaluates true
 * against the work item. Otherwise any EVERYONE precondition is enough.
 */
using PrireNor.Configuration;
using System;
using System.Linq;
using PrireNor.Web.Interfaces.BusinessRules;
using Prirenor.Injection.Attributes;

namespace PrireNor.WFES.ProcessEngine.Assignations.EveryOne
{
    /// <summary>
    /// Registered as the default implementation with a singleton lifetime, so one instance and its
    /// injected managers serve all callers.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class AssignationEveryOneValidator : IAssignationEveryOneValidator
    {
        private readonly IAssignationManager _assignationManager;
        private readonly IRuleManager _ruleManager;
        private readonly IConfigurationManager _configurationManager;
        public AssignationEveryOneValidator(IAssignationManager assignationManager, IRuleManager ruleManager, IConfigurationManager configurationManager)
        {
            _assignationManager = assignationManager;
            _ruleManager = ruleManager;
            _configurationManager = configurationManager;
        }
        public bool IsEveryOne(Guid taskGuid, CWorkItem workItem)
        {
            var result = false;
            if (IsEnableReadOnlyEveryOneAndReleaseButton())
            {
                var assignationRules = _assignationManager.GetAssignationRules(taskGuid);

                if (assignationRules?.Preconditions != null)
                {
                    // Example: two preconditions on a non-adhoc task, an EVERYONE one without a
                    // rule and a LOAD one, give false. The same pair on an adhoc task gives true
                    // through the branch below.
                    if (assignationRules.Preconditions.Count > 1 && !workItem.Task.IdAdhocTask.HasValue)
                    {
                        result = ValidateMoreThanOnePrecondition(workItem, assignationRules.Preconditions);
                    }
                    else
                    {
                        result = assignationRules.Preconditions.Any(precondition => precondition.Method == Prirenor.Metadata.ProcessEngine.Assignations.AssignationMethod.EVERYONE);
                    }
                }
            }

            return result;
        }

        private bool ValidateMoreThanOnePrecondition(CWorkItem workItem, System.Collections.Generic.List<Prirenor.Metadata.ProcessEngine.Assignations.Precondition> preconditions)
        {
            var result = false;
            foreach (var precondition in preconditions)
            {
                // Non-EVERYONE preconditions are ignored, and the first EVERYONE one whose rule
                // holds ends the loop with true.
                if (precondition.Method == Prirenor.Metadata.ProcessEngine.Assignations.AssignationMethod.EVERYONE)
                {
                    // Evaluate rules condition
                    if (precondition.Rule.HasValue && RuleConditionIsTrue(workItem, precondition))
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        private bool RuleConditionIsTrue(CWorkItem workItem, Prirenor.Metadata.ProcessEngine.Assignations.Precondition precondition)
        {
            // The rule receives the API work item and then the process properties, in that order.
            return _ruleManager.EvaluateRule(precondition.Rule.Value, new object[] { workItem.APIWorkItem, workItem.Process.Properties });
        }

        private bool IsEnableReadOnlyEveryOneAndReleaseButton()
        {
            return _configurationManager.GetBusinessParams().EnableReadOnlyModeForAssignationTypeEveryone;
        }
    }
}
