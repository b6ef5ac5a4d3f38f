/*
 * Resolves a sequence by name; ReferenceCache caches one response per name.
 */
namespace Prirenor.RulesAnalysis.Solvers
{
    public interface ISequenceSolver
    {
        SolverResponse Solve(string seqName);
    }
}
