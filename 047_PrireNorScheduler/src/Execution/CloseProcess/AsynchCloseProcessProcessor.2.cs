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
        /// through every step that has scripts, in step-number order (EnumExtensions.Next), and the
        /// last one maps to null.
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

            // Both script lists hold the same steps.
            var stepsWithScripts = _scriptListSqlServer.Keys.Where(s => s != firstStep).ToList();
            ECloseProcessNextStep? step = stepsWithScripts.Min();
            nextSteps[firstStep] = step;
            while (step != null)
            {
                ECloseProcessNextStep? next = step.Value.Next();
                while (next != null && !stepsWithScripts.Contains(next.Value))
                {
                    next = next.Value.Next();
                }

                nextSteps[step.Value] = next;
                step = next;
            }

            return nextSteps;
        }
    }
}
