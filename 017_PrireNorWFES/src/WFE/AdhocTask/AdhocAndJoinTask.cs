/*
 * Join step of an ad hoc process. It moves the flow on only after enough branches have arrived.
 * Each time a branch enters, the executed-token count for this task is read from the database and
 * compared with the number of predecessor tasks. Earlier arrivals do nothing, and the arrival that
 * reaches the count fires the successors.
 */
using Prirenor.Metadata.Process.AdHoc;
using PrireNor.Cache;
using PrireNor.WFES.DA;
using System;
using System.Diagnostics;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.WFE.AdhocTask
{
    using AdhocTask = Prirenor.Metadata.Process.AdHoc.AdhocTask;
    public class AdhocAndJoinTask : CXOrJoinTask
    {
        public override void onEnter(PrireNor.Defs.ETaskEventType tskEvtType, CWorkItem workItem)
        {
            int numberOfExecutedTasks = getCurrentTokenNumber(workItem);

            PrireNor.WFES.ProcessEngine.AdhocProcesses.ILiveProcessTaskService service = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.WFES.ProcessEngine.AdhocProcesses.ILiveProcessTaskService>.Service;
            // Requires the running process to carry an ad hoc process id; .Value is read without a
            // check.
            Guid idAdhocProces = workItem.Process.IdAdhocProcess.Value;
            int countPreviousTasks = service.GetPreviousAdhocTasks(idAdhocProces, IdAdhocTask.Value).Count;
            AdhocTask task = service.GetTask(idAdhocProces, IdAdhocTask.Value);
            //if all the previous task had been executed then the join is executed too
            if (numberOfExecutedTasks >= countPreviousTasks)
            {
                // With three predecessors, the first two arrivals see 1 and 2 tokens and stop. The
                // third sees 3 >= 3, and the successors are started.
                workItem.Process.DoAdhocTransitions(workItem, task.Successors);
            }
        }

        /// <summary>
        /// Virtual, so subclasses can count tokens differently. A null work item counts as zero
        /// executed tasks.
        /// </summary>
        protected virtual int getCurrentTokenNumber(CWorkItem workItem)
        {
            int numberOfExecutedTasks = 0;
            if (workItem == null) return numberOfExecutedTasks;

            PrireNor.WFES.DA.CTaskDA taskDA = new PrireNor.WFES.DA.CTaskDA();
            // Counts tokens stored for this process instance and this ad hoc task id.
            numberOfExecutedTasks = taskDA.GetCurrentTokenNumberForAdhocTask(workItem.Process.Id, IdAdhocTask.Value);
            return numberOfExecutedTasks;
        }
    }
}
