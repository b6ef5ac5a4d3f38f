using Prirenor.Injection.Factories;
using Prirenor.Metadata.ProcessEngine.Assignations;

namespace PrireNor.WFES.ProcessEngine.Assignations
{
    /// <summary>
    /// Resolves the IAssignationRuleRuleSolver of an assignation rule type.
    /// </summary>
    public interface IAssignationRuleManagerFactory : IFactory<AssignationRuleType, IAssignationRuleRuleSolver>
    {
    }
}
