/*
 * Resolves an attribute by entity and attribute ids and names, or by entity Guid.
 */
using System;

namespace Prirenor.RulesAnalysis.Solvers
{
    public interface IAttribSolver
    {
        SolverResponse Solve(double entId, string entName, double attribId, string attribName);
        SolverResponse Solve(Guid entGuid, string attribName);
    }
}
