/*
 * Resolves vocabulary text within a rule context, or a definition by its Guid; ReferenceCache
 * sends its SolveDefinition calls here.
 */
using Prirenor.RulesAnalysis.StaticAnalysis.Entities;
using System;

namespace Prirenor.RulesAnalysis.Solvers
{
    public interface IVocabularySolver
    {
        SolverResponse Solve(RuleContext context, string vocabulary);
        SolverResponse Solve(Guid idDefinition);
    }
}
