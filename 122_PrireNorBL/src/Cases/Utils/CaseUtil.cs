using System;
using PrireNor.BL.Semaphore;

namespace PrireNor.BL.Cases.Utils
{
    /// <summary>
    /// Due-date state (semaphore colour) of a work item, as 072's REST assemblers show it:
    /// "Red" when past due, "Yellow" when due before the end of today, "Green" when due later.
    /// </summary>
    public class CaseUtil
    {
        /// <summary>
        /// State of a work item of an ordinary process: the process definition decides where
        /// today ends.
        /// </summary>
        public string GetState(DateTime estimatedSolutionDate, int idWorkflow)
        {
            var semaphore = new SemaphoreHelper();
            var endDay = semaphore.GetEndDay(semaphore.GetGuidWorkFlowById(idWorkflow), false);
            return GetState(estimatedSolutionDate, DateTime.Now, endDay);
        }

        /// <summary>
        /// State of a work item of an ad hoc process, which depends only on the date: today
        /// ends at 23:59:59.
        /// </summary>
        public string GetAdhocCaseState(DateTime estimatedSolutionDate, Guid idAdhocProcess)
        {
            return GetState(estimatedSolutionDate, DateTime.Now, DateTime.Today.AddDays(1).AddSeconds(-1));
        }

        private static string GetState(DateTime estimatedSolutionDate, DateTime now, DateTime endDay)
        {
            var state = string.Empty;
            if (estimatedSolutionDate < now)
                state = "Red";
            else if (estimatedSolutionDate > now && estimatedSolutionDate < endDay)
                state = "Yellow";
            else if (estimatedSolutionDate > endDay)
                state = "Green";
            return state;
        }
    }
}
