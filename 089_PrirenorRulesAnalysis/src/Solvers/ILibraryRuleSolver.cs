/*
 * Resolves a library rule by family and rule name, or verifies one by Guid or integer id plus its
 * name.
 */
using System;

namespace Prirenor.RulesAnalysis.Solvers
{
    public interface ILibraryRuleSolver
    {
        SolverResponse Solve(string familyName, string libraryRuleName);
        SolverResponse Verify(Guid idLibraryRule, string libraryRuleName);
        SolverResponse Verify(int idLibraryRule, string libraryRuleName);
    }
}
