/*
 * A join task that fires its outgoing transitions once the number of tokens that have arrived
 * reaches the number that left a chosen split task. On entry it compares the inherited current
 * token count with the split exit count read for iTaskToSyncId and records a tagged timing block.
 * When enough tokens are present, it appends the task id to per-case lists in the operation cache
 * and runs the task's transitions. On the scheduler with synchronization mode "2", the arriving
 * work item is first marked closed in storage.
 */
using System.Diagnostics;
using PrireNor.Defs;
using Prirenor.Diagnostics.Collector;
using Prirenor.DA;
using Prirenor.Injection;
using Prirenor.Metadata.Configuration;
using Prirenor.Settings;
using PrireNor.PAL;
using PrireNor.Cache;
using PrireNor.WFES.DA;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES
{
    public class CSynchronizatorTask : CAndJoinTask
    {

        #region Class Attributes
        /// <summary>
        /// Id of the split task whose exit count sets how many tokens this join waits for; read
        /// only by getTokenNumberToWaitfor.
        /// </summary>
        protected int iTaskToSyncId;
        #endregion

        #region Class Properties
        public virtual int TaskToSyncId
        {
            get { return iTaskToSyncId; }
            set { iTaskToSyncId = value; }
        }
        #endregion

        #region Constructors
        public CSynchronizatorTask() : base()
        {
        }
        #endregion

        #region Methods

        public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            // On the scheduler with synchronization mode "2", the work item is closed in storage
            // before either token count is read.
            if (CWorkItemManagerDA.IsProcessingOnScheduler() && ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service.GetValue(PrirenorInfoKeys.SchedulerSynchronizationMode, null, false) == "2")
            {
                CWorkItemManagerDA workItemManagerDa = new CWorkItemManagerDA();
                workItemManagerDa.MarkWorkItemAsClosed(workItem.Id, true, true);
            }

            int iTokenNumberToWaitfor = getTokenNumberToWaitfor(workItem);
            int iTotalTokens = getCurrentTokenNumber(workItem);

            // The block body is empty; the BATime object lives only from construction to disposal,
            // carrying these tags for this gate entry.
            using ((new BATime("Gate"))
                ["GateType", "ComplexGate"]
                ["Case", workItem.Process.Id]
                ["WorkItem", workItem.Id]
                ["Event", "OnEnter"]
                ["TokenToWait", iTokenNumberToWaitfor]
                ["TotalTokens", iTotalTokens]
                ["OnScheduler", WFEExecutionContext.IsProcessingOnScheduler])
            {
            }
            
            // Example: a split that sent 3 tokens gives a wait count of 3; the first two arrivals
            // see 1 and 2 and do nothing, and the third sees 3 and fires. A wait count of 0 fires
            // on any arrival.
            if (iTotalTokens >= iTokenNumberToWaitfor)
            {
                // The task id goes into the case's TRACOUNCLO list before the transitions run.
                AddJoinTaskToOperationalCache("TRACOUNCLO", workItem);

                // The setting is read again here without the scheduler check, so in mode "2" the
                // second list is filled whether or not the scheduler is processing.
                if (ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service.GetValue(PrirenorInfoKeys.SchedulerSynchronizationMode, null, false) == "2")
                {
                    AddJoinTaskToOperationalCache("CLOWITOUPTRCOUNT", workItem);
                }
                // Hands this task's own transitions to the process to move the case past the join.
                workItem.Process.doTransitions(workItem, workItem.Task.Transitions, false);
            }
        }

        public override void onExit(ETaskEventType tskEvtType, CWorkItem workItem)
        {
        }

        /// <summary>
        /// Returns 0 for a null work item; otherwise asks the task data layer how many tokens left
        /// split iTaskToSyncId in this case.
        /// </summary>
        protected override int getTokenNumberToWaitfor(CWorkItem workItem)
        {
            int iTokenNumberToWaitfor = 0;
            if (workItem != null)
            {
                iTokenNumberToWaitfor = _taskDA.GetSplitExitCount(workItem.Process.Id, iTaskToSyncId);
            }
            return iTokenNumberToWaitfor;
        }

        #endregion

        /// <summary>
        /// Lists are kept per prefix and case id. AddOrGetData creates an empty list on first use,
        /// and the id is appended with no duplicate check, so a join that fires twice appears
        /// twice.
        /// </summary>
        private void AddJoinTaskToOperationalCache(string prefix, CWorkItem workItem)
        {
            var listOfJoinTask = CCacheManager.OperationCache.AddOrGetData(prefix, workItem.Process.Id.ToString(), () => new System.Collections.Generic.List<int>());
            listOfJoinTask.Add(workItem.Task.Id);
        }
    }
}
