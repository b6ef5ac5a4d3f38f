namespace PrireNor.Scheduler.Execution.CloseProcess
{
    using System.Collections.Generic;
    using System.Linq;
    using PrireNor.Web.Interfaces.WorkflowEngine;

    internal partial class AsynchCloseProcessProcessor
    {
        /// <summary>
        /// Builds the successor of each close step. Every chain starts at FirstStep (delete the
        /// case's scheduled jobs). Version 1 (clean-cases mode other than on line, where the clean
        /// cases data job moves and deletes the case data) ends there. Version 2 (on line) goes on
        /// through every step that has scripts, in the order the script lists declare them, and
        /// the last one maps to null.
        /// </summary>
        private static Dictionary<ECloseProcessNextStep, ECloseProcessNextStep?> CalculateNextSteps(int version)
        {
            // FirstStep's own initializer runs after the fields that call this method, so the
            // step is named here.
            const ECloseProcessNextStep firstStep = ECloseProcessNextStep.DeleteScheduledJobs;
            var nextSteps = new Dictionary<ECloseProcessNextStep, ECloseProcessNextStep?>();
            if (version == 1)
            {
                nextSteps[firstStep] = null;
                return nextSteps;
            }

            // Both script lists hold the same steps, declared in the order they run: cancelled
            // events and work items are deleted before the case data is moved to the closed tables.
            ECloseProcessNextStep previous = firstStep;
            foreach (var step in _scriptListSqlServer.Keys.Where(s => s != firstStep))
            {
                nextSteps[previous] = step;
                previous = step;
            }

            nextSteps[previous] = null;

            return nextSteps;
        }
    }
}
