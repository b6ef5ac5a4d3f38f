/*
 * Resolves a process reference either by its numeric id or by its name.
 */
namespace Prirenor.RulesAnalysis.Solvers
{
    public interface IProcessSolver
    {
        SolverResponse Solve(double processId);
        SolverResponse Solve(string processName);
    }
}
