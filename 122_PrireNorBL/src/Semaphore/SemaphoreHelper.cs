using System;
using PrireNor.WFES;

namespace PrireNor.BL.Semaphore
{
    /// <summary>
    /// The due-date semaphore of a process (072's cases assembler): the process definition of a
    /// case decides where "today" ends.
    /// </summary>
    public class SemaphoreHelper
    {
        /// <summary>
        /// Guid of the process definition with the given identifier.
        /// </summary>
        public Guid GetGuidWorkFlowById(int idWorkflow)
        {
            return CProcessDefinitionManager.GetExactProcessDefinition(idWorkflow).Guid;
        }

        /// <summary>
        /// End of the current day for the process definition (072 passes false as the second
        /// argument, which changes nothing here).
        /// </summary>
        public DateTime GetEndDay(Guid guidWorkflow, bool option)
        {
            // As 096's task-state query: today ends at midnight, or after the workflow's at-risk
            // time (WORKFLOW.atRiskTime, minutes) when it has one.
            object atRiskTime = BLData.Scalar("SELECT atRiskTime FROM WORKFLOW WHERE guidWorkflow = @guidWorkflow", "@guidWorkflow", guidWorkflow);
            int minutes = atRiskTime == null || atRiskTime == DBNull.Value ? 0 : Convert.ToInt32(atRiskTime);
            return minutes > 0 ? DateTime.Now.AddMinutes(minutes) : DateTime.Today.AddDays(1).AddSeconds(-1);
        }
    }
}
