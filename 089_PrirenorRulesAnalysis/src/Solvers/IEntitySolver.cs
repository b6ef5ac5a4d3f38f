/*
 * Resolves an entity reference either by its numeric id or by its name.
 */
namespace Prirenor.RulesAnalysis.Solvers
{
    public interface IEntitySolver
    {
        SolverResponse Solve(double entId);
        SolverResponse Solve(string entName);
    }
}
