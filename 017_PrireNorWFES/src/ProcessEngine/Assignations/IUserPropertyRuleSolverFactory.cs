/*
 * Factory contract that returns the user-property rule solver for a given assignation rule type.
 */
using Prirenor.Injection.Factories;

namespace PrireNor.WFES.ProcessEngine.Assignations
{
    public interface IUserPropertyRuleSolverFactory : IFactory<Prirenor.Metadata.ProcessEngine.Assignations.AssignationRuleType, IUserPropertyRuleSolver>
    {
    }
}
