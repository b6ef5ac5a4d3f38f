/*
 * Resolves a task by its long id, or by an optional workflow Guid and a task name.
 */
using System;

namespace Prirenor.RulesAnalysis.Solvers
{
    public interface ITaskSolver
    {
        SolverResponse Solve(long taskId);
        SolverResponse Solve(Guid? workflow, string taskName);
    }
}
