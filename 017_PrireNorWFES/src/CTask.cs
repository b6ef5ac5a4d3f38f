using System;
using System.Data;
using System.Collections.Generic;
using System.Resources;
using System.Threading;

using PrireNor.Defs;
using PrireNor.Defs.WFES;
using PrireNor.Cache;
using Prirenor.Scheduler.Framework;
using PrireNor.Rules;
using PrireNor.Scheduler;
using PrireNor.WFES.DA;
using PrireNor.PALII;
using PrireNor.Rules;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Scheduler.Interfaces;

using PrireNor.WFES.ExceptionManagement.WFE;

using PrireNor.Globalization;
using Prirenor.Trace;
using Prirenor.Metadata.BusinessRules.Rules;
using Prirenor.Injection;
using PrireNor.WFES.ProcessEngine.ActionEvents;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES
{
    /// <summary>
    /// This is the base class of all the tasks employed by BPD.
    /// </summary>
    public abstract class CTask : CTaskVO
    {
        #region Instances

        /// <summary>
        /// Fetched on every access instead of being stored, so each use returns whatever trace
        /// TraceManager currently gives.
        /// </summary>
        private Tracer Tracer => TraceManager.GetTrace(PrireNorTraces.Workflow);
        protected CPhase phase = null;

        protected CFunctionalArea functionalArea = null;

        protected List<CTransition> alTransitions = null;
        protected List<CTaskOutput> alTaskOutputs = null;
        protected List<CTransition> alTransitionEvents = null;
        protected List<CTransition> alExceptionTransitions = null;

        protected CTaskDA _taskDA = new CTaskDA();

        #endregion       

        #region Properties

        /// <summary>
        /// Get or sets the Phase
        /// </summary>
        public CPhase Phase
        {
            get
            {
                // Phase, area, transitions, events, exception transitions and outputs all load on
                // first access and are kept for the object's lifetime; there is no invalidation,
                // so definition changes are not seen by an instance that already loaded them.
                if (this.phase == null)
                {
                    this.phase = this.getPhase();
                }
                return this.phase;
            }
        }

        /// <summary>
        /// Get or sets the Functional Area
        /// </summary>
        public CFunctionalArea FunctionalArea
        {
            get
            {
                if (this.functionalArea == null)
                {
                    this.functionalArea = this.getFunctionalArea();
                }
                return this.functionalArea;
            }
        }

        /// <summary>
        /// Defines the transitions
        /// </summary>
        public List<CTransition> Transitions
        {
            get
            {
                if (this.alTransitions == null)
                {
                    this.alTransitions = this.getTransitions();
                }
                return this.alTransitions;
            }
        }

        /// <summary>
        /// Get or sets te transition events
        /// </summary>
        public List<CTransition> TransitionEvents
        {
            get
            {
                if (this.alTransitionEvents == null)
                {
                    this.alTransitionEvents=this.getTransitionsEvents();
                }
                return this.alTransitionEvents;
            }
        }

        /// <summary>
        /// Get or sets the current ExceptionsTransitions
        /// </summary>
        public List<CTransition> ExceptionTransitions
        {
            get
            {
                if (this.alExceptionTransitions == null)
                {
                    this.alExceptionTransitions = this.getExceptionTransitions();
                }
                return this.alExceptionTransitions;
            }
        }

        /// <summary>
        /// Get or sets the Task output
        /// </summary>
        public List<CTaskOutput> TaskOutputs
        {
            get
            {
                if (this.alTaskOutputs == null)
                {
                    this.alTaskOutputs = this.getTaskOutputs();
                }
                return this.alTaskOutputs;
            }
        }

        /// <summary>
        /// Defines the TaskVO object
        /// <para>PROPERTY used as getter {@a CTaskVO}</para>
        /// </summary>
        public CTaskVO TaskVO
        {
            get
            {
                // Builds a new value object on each call, so changing the returned object never
                // changes this task.
                return new CTaskVO()
                {
                    Id = this.iId,
                    Name = this.sName,
                    DisplayName = this.sDisplayName,
                    Description = this.sDescription,
                    HelpText = this.sHelpText,
                    EstimatedDuration = this.iEstimatedDuration,
                    TaskType = this.taskType,
                    Cost = this.dCost,
                    Priority = this.priority,
                    Transactional = this.transactional,
                    Compensation = this.compensation,
                    TimerEventDuration = this.iTimerEventDuration,
                    Guid = this.Guid,
                    MobileAccess = this.MobileAccess,
                    MessageAfterProcess = this.MessageAfterProcess
                };
            }
        }

        #endregion

        #region Ctro

        /// <summary>
        /// Constructor of CTask class Init definitions
        /// </summary>
        public CTask() {}

        #endregion

        #region doTask

        /// <summary>
        /// Executes the task
        /// </summary>
        public virtual void doTask(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            try
            {
                Tracer.Begin($"ThreadId={Thread.CurrentThread.ManagedThreadId}-Executing task id={Id} Name={Name} DisplayName={DisplayName} on EventType{tskEvtType} in Workitem={workItem?.Id}");
                // A null work item skips both the event processing and the handler, and only the
                // trace is written.
                if (workItem != null)
                {
                    // Registered action events run before the type-specific handler, so a handler
                    // sees any state those events changed.
                    processEvent(tskEvtType, workItem);
                    switch (tskEvtType)
                    {
                        case ETaskEventType.OnBackEnter:
                            this.onBackEnter(tskEvtType, workItem);
                            break;
                        case ETaskEventType.OnBackExit:
                            this.onBackExit(tskEvtType, workItem);
                            break;
                        case ETaskEventType.OnEnter:
                            this.onEnter(tskEvtType, workItem);
                            break;
                        case ETaskEventType.OnExit:
                            this.onExit(tskEvtType, workItem);
                            break;
                        case ETaskEventType.OnSave:
                            this.onSave(tskEvtType, workItem);
                            break;
                        case ETaskEventType.OnTimer:
                            this.onTimer(tskEvtType, workItem);
                            break;
                        default:
                            break;
                    }
                }
            }
            finally
            {
                // Runs even when an event or handler throws, so every Begin is matched by an End.
                Tracer.End();
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Called when coming back from a task aimed at executing what needs to be done before actually entering the task.
        /// </summary>
        /// <param name="workItem">Session work item.</param>
        public virtual void onBackEnter(ETaskEventType tskEvtType, CWorkItem workItem) { }

        /// <summary>
        /// Called when coming back from a task aimed at executing what needs to be done before leaving the task.
        /// </summary>
        /// <param name="workItem">Session work item.</param>
        public virtual void onBackExit(ETaskEventType tskEvtType, CWorkItem workItem) { }

        /// <summary>
        /// Called when programmed a task aimed at executing what needs to be done before actually entering the task.
        /// </summary>
        /// <param name="workItem">Session work item.</param>
        public virtual void onEnter(ETaskEventType tskEvtType, CWorkItem workItem) { }

        /// <summary>
        /// Called when programmed a task aimed at executing what needs to be done before entering the task.
        /// </summary>
        /// <param name="workItem">Session work item.</param>
        public virtual void onExit(ETaskEventType tskEvtType, CWorkItem workItem) { }

        /// <summary>
        /// Called when programmed a task aimed at executing what needs to be done when saving a task.
        /// </summary>
        /// <param name="workItem">Session work item.</param>
        public virtual void onSave(ETaskEventType tskEvtType, CWorkItem workItem) { }

        /// <summary>
        /// Called when execution raises an expired time event.
        /// </summary>
        /// <param name="workItem">Session work item.</param>
        public virtual void onTimer(ETaskEventType tskEvtType, CWorkItem workItem){ }

        /// <summary>
        /// Called when execution commit a task ...
        /// </summary>
        /// <param name="workItem">Session work item.</param>
        public virtual void onCommit(ETaskEventType tskEvtType, CWorkItem workItem) { }

        /// <summary>
        /// Called when execution commit a task ...
        /// </summary>
        /// <param name="workItem">Session work item.</param>
        public virtual void onRollBack(ETaskEventType tskEvtType, CWorkItem workItem) { }


        #endregion

        #region Evaluate events

        /// <summary>
        /// Process event with the associated entity events.
        /// </summary>
        /// <param name="TskEvtType"></param>
        /// <param name="workItem"></param>
        protected void processEvent(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            if (workItem != null)
            {
                // Records the current work item, task and user in the operation cache before
                // events run, because event code may read them from there.
                this.updateCurrentWorkItemAndUserInCache(tskEvtType, workItem);

                //Don't execute events of parent MIActivity.
                if (!((PrireNor.Defs.WFES.CTaskVO)workItem.Task is UserActivityMultiInstance) || workItem.ParentMultiInstanceWorkItemId != 0)
                {
                    //Execute events with the global manager.
                    Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IActivityActionManager>.Service.ProcessEvents(tskEvtType, workItem.APIWorkItem, workItem.Task.Guid);
                }
            }
        }
        #endregion

        /// <summary>
        /// This function is intented for usage when doing a save operation. I checks if the task has a
        /// deferred by workitem id. If so, it gets the list of the workitems that must be cancelled (in case there
        /// is an interrupting event associated to the activity).
        /// </summary>
        /// <param name="workItem">Instance of CWorkItem to be analyzed</param>
        public virtual void checkForCancellations(CWorkItem workItem)
        {
            long lngWorkitemIdToCancel = 0;
            lngWorkitemIdToCancel = workItem.DeferredByWorkItemId;
            // Zero means the work item was not deferred, so there is nothing to cancel.
            if (lngWorkitemIdToCancel != 0)
            {
                DataTable workItemsToBeCancelled = this._taskDA.GetWorkItemsToCancel(lngWorkitemIdToCancel);

                //only if there are workitems to be cancelled
                if (workItemsToBeCancelled.Rows.Count > 0)
                {
                    //and for each of them
                    foreach (DataRow row in workItemsToBeCancelled.Rows)
                    {
                        //Create a new workitem and get it from the case given the workitem Id
                        CWorkItem workitem = null;
                        long lngWorkItemId = Convert.ToInt64(row["idWorkItem"]);
                        // Reuses the passed-in instance for its own row instead of reloading it,
                        // so the caller's object stays the one being worked on.
                        if (lngWorkItemId == workItem.Id)
                        {
                            workitem = workItem;
                        }
                        else
                        {
                            workitem = CWorkItemManager.getWorkItemById(workItem.Process, lngWorkItemId);
                        }
                        //Unregister Timers 
                        if (!workitem.Id.Equals(workItem.Id))
                        {
                            workitem.unregisterAlarms();
                            if (workitem.Task.TaskType == ETaskType.Wait)
                                deleteWaitJob(workitem);
                            CWorkItemManager.CancelledByEventBasedExcWorkitem(lngWorkItemId);
                        }
                        // Runs once for every row, including the work item's own row, which stops
                        // the caller from processing transitions.
                        if (workItem.CallerWorkItem != null)
                            workItem.CallerWorkItem.ProcessTransitions = false;
                    }
                }
            }
        }


        private void deleteWaitJob(CWorkItem workItem)
        {

            CJobManager jobManager = new CJobManager();

            // The job name must match the format "Wait WI " followed by the id; for work item 42
            // the name is "Wait WI 42".
            CJob _oJob = jobManager.GetJobByName("Wait WI " + workItem.Id.ToString());

            if (_oJob != null)
            {
                _oJob.Delete();
            }
            // Not reached if GetJobByName or Delete throws, so the manager is then left
            // undisposed.
            jobManager.Dispose();
        }

        /// <summary>
        /// Clears SubprocessEntries
        /// </summary>
        public static void clearSubProcessEntries(int iCaseId, int iTaskId)
        {
            CTaskDA taskDA = new CTaskDA();
            taskDA.ClearSubProcessEntries(iCaseId, iTaskId);
        }

        /// <summary>
        ///  Returns CTransitions based on the transition id list
        /// </summary>
        public List<CTransition> getTransitionsBasedOnIds(List<int> alTransitionIds)
        {
            List<CTransition> alTransitions = new List<CTransition>();

            foreach (int iTransitionId in alTransitionIds)
            {
                // The global cache is shared across tasks under the "TRA" key, and the GUID
                // variant uses the same region, keyed by the GUID string.
                CTransition transition = (CTransition)CCacheManager.GlobalCache.GetData("TRA", iTransitionId.ToString());
                //Search in DB
                if (transition == null)
                {
                    DataTable dtTransition = _taskDA.GetTransitionById(iTransitionId);
                    if (dtTransition.Rows.Count > 0)
                    {
                        transition = new CTransition(iTransitionId,
                            dtTransition.Rows[0]["trName"].ToString(),
                            dtTransition.Rows[0]["trDisplayName"].ToString(),
                            dtTransition.Rows[0]["trDescription"].ToString(),
                            UtilCommons.NullToInt(dtTransition.Rows[0]["idTaskFrom"], 0),
                            UtilCommons.NullToInt(dtTransition.Rows[0]["idTaskTo"], 0),
                            UtilCommons.NullToBool(dtTransition.Rows[0]["trDefaultOption"], false),
                            (ETransitionType)UtilCommons.NullToInt(dtTransition.Rows[0]["idTransitionType"], 0));

                        // The output is attached before caching, so later cache hits return it
                        // already populated.
                        transition.TaskOutput = getTaskOutput(transition);
                        CCacheManager.GlobalCache.Add("TRA", iTransitionId.ToString(), transition);
                    }
                }
                alTransitions.Add(transition);
            }
            return alTransitions;
        }

        /// <summary>
        ///  Returns CTransitions based on the transition GUID list
        /// </summary>
        public List<CTransition> GetTransitionsBasedOnGuids(List<Guid> transitionIds)
        {
            List<CTransition> transitions = new List<CTransition>();

            foreach (Guid transitionId in transitionIds)
            {
                CTransition transition = (CTransition)CCacheManager.GlobalCache.GetData("TRA", transitionId.ToString());
                //Search in DB
                if (transition == null)
                {
                    // Uses a new data-access object for each lookup instead of _taskDA.
                    CTaskDA taskDA = new CTaskDA();
                    DataTable dtTransition = taskDA.GetTransitionByGuid(transitionId);
                    if (dtTransition.Rows.Count > 0)
                    {
                        transition = new CTransition(UtilCommons.NullToInt(dtTransition.Rows[0]["idTransition"], 0),
                          dtTransition.Rows[0]["trName"].ToString(),
                          dtTransition.Rows[0]["trDisplayName"].ToString(),
                          dtTransition.Rows[0]["trDescription"].ToString(),
                          UtilCommons.NullToInt(dtTransition.Rows[0]["idTaskFrom"], 0),
                          UtilCommons.NullToInt(dtTransition.Rows[0]["idTaskTo"], 0),
                          UtilCommons.NullToBool(dtTransition.Rows[0]["trDefaultOption"], false),
                          (ETransitionType)UtilCommons.NullToInt(dtTransition.Rows[0]["idTransitionType"], 0));

                        transition.TaskOutput = getTaskOutput(transition);
                        // Set here because the CTransition constructor does not take the GUID.
                        transition.TransGuid = transitionId;

                        CCacheManager.GlobalCache.Add("TRA", transitionId.ToString(), transition);
                    }
                }

                transitions.Add(transition);
            }

            return transitions;
        }

        #region Get

        /// <summary>
        /// Returns a list of transitions for the task
        /// </summary>
        /// <returns></returns>
        private List<CTransition> getTransitions()
        {
            List<CTransition> alTransitions = new List<CTransition>();

            DataTable dtTransitions = _taskDA.GetTransitions(this.iId);

            foreach (DataRow row in dtTransitions.Rows)
            {
                // Create a new instance each time
                CTransition transition = new CTransition(
                             Convert.ToInt32(row["idTransition"]), row["trName"].ToString(), row["trDisplayName"].ToString(), row["trDescription"].ToString(),
                             Convert.ToInt32(row["idTaskFrom"]), Convert.ToInt32(row["idTaskTo"]),
                             UtilCommons.NullToBool(row["trDefaultOption"], false), ETransitionType.Normal);

                transition.TaskOutput = getTaskOutput(transition);
                alTransitions.Add(transition);
            }

            // dtTransitions is already used by the loop above, so this null check cannot prevent
            // an earlier failure.
            if (dtTransitions != null)
                dtTransitions.Dispose();

            return alTransitions;
        }

        /// <summary>
        /// Returns a list of transitions events for the task
        /// </summary>
        /// <returns></returns>
        private List<CTransition> getTransitionEvents()
        {
            List<CTransition> alTransitions = new List<CTransition>();

            DataTable dtTransitions = _taskDA.GetTransitionsEvents(this.iId);

            foreach (DataRow row in dtTransitions.Rows)
            {
                // Create a new instance each time
                CTransition transition = new CTransition(
                             Convert.ToInt32(row["idTransition"]), row["trName"].ToString(), row["trDisplayName"].ToString(), row["trDescription"].ToString(),
                             Convert.ToInt32(row["idTaskFrom"]), Convert.ToInt32(row["idTaskTo"]),
                             UtilCommons.NullToBool(row["trDefaultOption"], false), (ETransitionType)Convert.ToInt32(row["idTransitionType"]));
                transition.TaskOutput = getTaskOutput(transition);
                alTransitions.Add(transition);
            }

            if (dtTransitions != null)
                dtTransitions.Dispose();

            return alTransitions;
        }

        /// <summary>
        /// Returns a list of transitions events for the task
        /// </summary>
        /// <returns></returns>
        public List<CTransition> getTransitionsEvents()
        {
            List<CTransition> alTransitions = new List<CTransition>();
            // The cached DataTable is shared between callers under the "TRANSEVENT" key.
            DataTable dtTransitions = (DataTable)CCacheManager.GlobalCache.GetData("TRANSEVENT", this.iId.ToString());
            if (dtTransitions == null)
            {
                dtTransitions = _taskDA.GetTransitionsEvents(this.iId);
                CCacheManager.GlobalCache.Add("TRANSEVENT", this.iId.ToString(), dtTransitions);
            }
            foreach (DataRow row in dtTransitions.Rows)
            {
                // Create a new instance each time
                CTransition transition = new CTransition(
                             Convert.ToInt32(row["idTransition"]), row["trName"].ToString(), row["trDisplayName"].ToString(), row["trDescription"].ToString(),
                             Convert.ToInt32(row["idTaskFrom"]), Convert.ToInt32(row["idTaskTo"]),
                             UtilCommons.NullToBool(row["trDefaultOption"], false), (ETransitionType)Convert.ToInt32(row["idTransitionType"]));
                transition.TaskOutput = getTaskOutput(transition);
                alTransitions.Add(transition);
            }

            // Disposes the table that was just cached, so later cache hits get back a disposed
            // instance.
            if (dtTransitions != null)
                dtTransitions.Dispose();

            return alTransitions;
        }

        /// <summary>
        /// Returns a list of exception transitions for the task
        /// </summary>
        /// <returns></returns>
        private List<CTransition> getExceptionTransitions()
        {
            List<CTransition> alTransitions = new List<CTransition>();

            DataTable dtTransitions = _taskDA.GetExceptionTransitions(this.iId);

            foreach (DataRow row in dtTransitions.Rows)
            {
                // Create a new instance each time
                CTransition transition = new CTransition(
                             Convert.ToInt32(row["idExceptionTransition"]), row["etName"].ToString(), row["etDisplayName"].ToString(), row["etDescription"].ToString(),
                             Convert.ToInt32(row["idTaskFrom"]), Convert.ToInt32(row["idTaskTo"]),
                             UtilCommons.NullToBool(row["etDefaultOption"], false), ETransitionType.Exception);

                transition.TaskOutput = getTaskOutput(transition);

                alTransitions.Add(transition);
            }

            if (dtTransitions != null)
                dtTransitions.Dispose();

            return alTransitions;
        }

        /// <summary>
        /// Get a list of transitions of a specific type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<CTransition> getTransitionEvent(ETransitionType type)
        {
            List<CTransition> alTransitionEvent = new List<CTransition>();
            // Fills the same field that the TransitionEvents property uses, but through the
            // uncached loader, so whichever runs first decides the source.
            if (this.alTransitionEvents == null)
            {
                alTransitionEvents = this.getTransitionEvents();
            }

            // Filters by TransitionType; with no matching events the result is an empty list and
            // never null.
            foreach (CTransition transition in this.alTransitionEvents)
            {
                if (transition.TransitionType == type)
                {
                    alTransitionEvent.Add(transition);
                }
            }
            return alTransitionEvent;
        }

        /// <summary>
        /// Returns a transition given a transition Id associated with the task
        /// </summary>
        /// <param name="iTransitionId"></param>
        /// <returns></returns>
        private CTransition getTransition(int iTransitionId)
        {
            CTransition transition = null;
            foreach (CTransition trans in this.Transitions)
            {
                if (trans.Id == iTransitionId)
                {
                    transition = trans;
                    break;
                }
            }
            return transition;
        }

        /// <summary>
        /// Returns a transition given the transition id
        /// </summary>
        /// <param name="iTransitionId"></param>
        /// <returns></returns>
        public CTransition findTransition(int iTransitionId)
        {
            bool transitionFound = false;
            CTransition transition = null;
            //try to get the transition from normal transitions
            foreach (CTransition trans in this.Transitions)
            {
                if (trans.Id == iTransitionId)
                {
                    transition = trans;
                    transitionFound = true;
                    break;
                }
            }
            //try to get it from transitions into exceptions
            if (transitionFound == false)
            {
                foreach (CTransition trans in this.ExceptionTransitions)
                {
                    if (trans.Id == iTransitionId)
                    {
                        transition = trans;
                        transitionFound = true;
                        break;
                    }
                }
            }

            //try to get it from transitions into events
            if (transitionFound == false)
            {
                foreach (CTransition trans in this.TransitionEvents)
                {
                    if (trans.Id == iTransitionId)
                    {
                        transition = trans;
                        transitionFound = true;
                        break;
                    }
                }
            }

            return transition;
        }
        /// <summary>
        /// Returns available transitions the CWorkItem, could be of diferent types
        /// </summary>
        /// <param name="workItem"></param>
        /// <param name="iValidTranCount">number of transition to return.  Just one or all available</param>
        /// <param name="bThrowExceptionIfNoValidTranToGo">If true a exception will be raised of no valid transition to go is available</param>
        /// <param name="bEvalElse">If true the else transition is taken when no rule evaluates to true</param>
        /// <returns></returns>
        protected List<CTransition> getValidTransitions(CWorkItem workItem, int iValidTranCount, bool bThrowExceptionIfNoValidTranToGo, bool bEvalElse)
        {
            bool bIsValid = false;
            List<CTransition> alValidTrans = new List<CTransition>();
            if (workItem != null)
            {
                // Throws on null or empty outputs, so reaching the loop means there is at least
                // one output.
                if (workItem.Task.TaskOutputs == null || workItem.Task.TaskOutputs.Count <= 0)
                {
                    throw new ProcessException(BaseApplicationException.ENumberError.ERR_NO_PROCESS_FOUND, string.Format(CResources.GetResourceString("CTask_NoTrasitions", "No Transition Conditions found for Task (id:{0}), there could be a non connected transition in process diagram"), workItem.Task.Id));
                }
                foreach (CTaskOutput taskOut in workItem.Task.TaskOutputs)
                {
                    if (taskOut == null)
                    {
                        throw new ProcessException(BaseApplicationException.ENumberError.ERR_NO_PROCESS_FOUND, string.Format(CResources.GetResourceString("CTask_NoValidTrasitions", "No valid Transition Condition for Task (id:{0})"), workItem.Task.Id));
                    }

                    if (taskOut.Transition != null)
                    {
                        //if transition "From" is not equal to this task, what are we doing here?
                        if (taskOut.Transition.TaskIdFrom != workItem.Task.Id)
                        {
                            throw new ProcessException(BaseApplicationException.ENumberError.ERR_NO_PROCESS_FOUND,
                                string.Format(CResources.GetResourceString("CTask_NoValidTrasitionsCond", "No valid Transition Condition (id:{0}) for Task (id:{1}) "),
                                taskOut.Id, workItem.Task.Id));
                        }

                        //if it's not an else compute the rule
                        if (!taskOut.IsElse)
                        {
                            //Eval the rule of the transition.  
                            if (CRuleEngine.evalRule(taskOut.Rule, new object[] { workItem.APIWorkItem, workItem.Process.Properties }))
                            {
                                CTransition trans = taskOut.Transition;
                                // Clears TaskOutput on the shared transition object itself; since
                                // it comes from the task's cached lists, the change is seen by
                                // every holder of that object.
                                trans.TaskOutput = null;
                                alValidTrans.Add(trans);
                                bIsValid = true;

                                //break until the first true rule
                                if (iValidTranCount == 1)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

                //execute the else transition if it's configured and there's no valid transitions
                if (bEvalElse && !bIsValid)
                {
                    foreach (CTaskOutput taskOut in workItem.Task.TaskOutputs)
                    {
                        if (taskOut.IsElse)
                        {
                            alValidTrans.Add(taskOut.Transition);
                            bIsValid = true;
                            break;
                        }
                    }
                }

                // bIsValid is false only if no rule matched and no else was taken; without the
                // throw flag the caller gets an empty list.
                if (!bIsValid)
                {
                    //throw exception if none transition are valid at request
                    if (bThrowExceptionIfNoValidTranToGo)
                    {
                        throw new ProcessException(BaseApplicationException.ENumberError.ERR_NO_PROCESS_FOUND,
                            string.Format(CResources.GetResourceString("CTask_NoValidTrasitionsGo", "No valid transitions to go from Task (id:{0}) "), workItem.Task.Id));
                    }
                }
            }
            return alValidTrans;
        }

        protected void updateCurrentWorkItemAndUserInCache(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            // Fixed keys mean every call overwrites the previous current work item, task and user
            // in the operation cache.
            CCacheManager.OperationCache.Add("CWI", "CWI", workItem.Id);
            CCacheManager.OperationCache.Add("CTI", "CTI", this.Id);
            CCacheManager.OperationCache.Add("CUS", "CUS", workItem.Process.WorkingCredential.UserId);
        }

        /// <summary>
        /// Gets the phase
        /// </summary>
        /// <returns></returns>
        private CPhase getPhase()
        {
            CPhase phase = (CPhase)CCacheManager.GlobalCache.GetData("PHA", this.iId.ToString());
            if (phase == null)
            {
                DataTable dtPhase = _taskDA.GetPhase(this.iId);
                if (dtPhase.Rows.Count > 0)
                {
                    phase = new CPhase(Convert.ToInt32(dtPhase.Rows[0]["idPhase"]), dtPhase.Rows[0]["phaseName"].ToString(), dtPhase.Rows[0]["phaseDisplayName"].ToString(),
                        dtPhase.Rows[0]["phaseDescription"].ToString(), dtPhase.Rows[0]["phaseHelpText"].ToString(), (EPhaseType)Convert.ToInt32(dtPhase.Rows[0]["idPhaseType"]));
                    // The GUID column may come back as a string or as a Guid depending on the
                    // provider, so both are handled; a null value would fail the cast.
                    phase.GuidPhase = dtPhase.Rows[0]["guidPhase"] is string ? Guid.Parse(dtPhase.Rows[0]["guidPhase"].ToString()) : (Guid)dtPhase.Rows[0]["guidPhase"];
                    dtPhase.Dispose();
                    CCacheManager.GlobalCache.Add("PHA", this.iId.ToString(), phase);
                }
                else
                {
                    // Having no phase row is treated as a definition error and throws, rather than
                    // returning null.
                    throw new WorkflowException(BaseApplicationException.ENumberError.ERR_UPDATING_INFO_ON_PROCESS,
                        string.Format(CResources.GetResourceString("CTask_NoPhase", "Phase does not exist for Task (id:{0}) "), this.iId));
                }
            }
            return phase;
        }

        /// <summary>
        /// Gets the functional area
        /// </summary>
        /// <returns></returns>
        private CFunctionalArea getFunctionalArea()
        {
            CFunctionalArea functionalArea = (CFunctionalArea)CCacheManager.GlobalCache.GetData("FCA", this.iId.ToString());
            // Only found areas are cached; a missing one throws and is looked up again on each
            // call.
            if (functionalArea == null)
            {
                DataTable dtFunctionalArea = _taskDA.GetFunctionalArea(this.iId);

                if (dtFunctionalArea.Rows.Count > 0)
                {
                    functionalArea = new CFunctionalArea(Convert.ToInt32(dtFunctionalArea.Rows[0]["idFunctionalArea"]), dtFunctionalArea.Rows[0]["faName"].ToString(),
                        dtFunctionalArea.Rows[0]["faDisplayName"].ToString(), dtFunctionalArea.Rows[0]["faDescription"].ToString());
                    dtFunctionalArea.Dispose();
                    CCacheManager.GlobalCache.Add("FCA", this.iId.ToString(), functionalArea);
                }
                else
                {
                    throw new WorkflowException(BaseApplicationException.ENumberError.ERR_NO_FUNCTIONAL_AREA_FOUND,
                        string.Format(CResources.GetResourceString("CTask_NoArea", "Functional Area does not exist for Task (id:{0}) "), this.iId));
                }
            }
            return functionalArea;
        }

        /// <summary>
        /// Gets the expected task output associated with this task
        /// </summary>
        /// <returns></returns>
        private List<CTaskOutput> getTaskOutputs()
        {
            List<CTaskOutput> alTaskOutput = new List<CTaskOutput>();

            DataTable dtTaskOutput = _taskDA.GetTaskOutputs(this.iId);

            foreach (DataRow row in dtTaskOutput.Rows)
            {
                int alTransitionConditionId = Convert.ToInt32(row["idTransitionCondition"]);
                string tcName = UtilCommons.NullToString(row["tcName"], "");
                string tcDisplayName = UtilCommons.NullToString(row["tcDisplayName"], "");
                bool isElse = Convert.ToBoolean(row["isElse"] == DBNull.Value ? false : row["isElse"]);

                Guid rule;
                // A missing, empty or all-empty GUID falls back to the system "False" rule, so
                // that output is never chosen by rule evaluation.
                if (row["guidRule"] != null && !string.IsNullOrEmpty(row["guidRule"].ToString()) && !row["guidRule"].ToString().Equals(Guid.Empty.ToString()))
                {
                    rule = Guid.Parse(row["guidRule"].ToString());
                }
                else
                {
                    rule = SystemRuleManager.Get("False").RuleGuid;
                }

                // The transition is looked up from the loaded Transitions list; an id not found
                // there gives an output with a null Transition, which getValidTransitions skips.
                CTaskOutput taskOutput = new CTaskOutput(alTransitionConditionId, tcName, tcDisplayName, isElse, rule, this.getTransition(Convert.ToInt32(row["idTransition"])));
                alTaskOutput.Add(taskOutput);
            }
            if (dtTaskOutput != null)
                dtTaskOutput.Dispose();

            return alTaskOutput;
        }

        /// <summary>
        /// Gets the expected task output associated with this task and referred to the given transition
        /// </summary>
        /// <param name="transition">Transition to get the task out</param>
        /// <returns></returns>
        private CTaskOutput getTaskOutput(CTransition transition)
        {
            CTaskOutput taskOutput = null;

            // One query for each transition; only the first row is used when several conditions
            // exist.
            DataTable dtTaskOutput = _taskDA.GetTaskOutput(transition.Id);

            if (dtTaskOutput.Rows.Count > 0)
            {
                DataRow row = dtTaskOutput.Rows[0];
                int alTransitionConditionId = Convert.ToInt32(row["idTransitionCondition"]);
                string tcName = UtilCommons.NullToString(row["tcName"], "");
                string tcDisplayName = UtilCommons.NullToString(row["tcDisplayName"], "");
                bool isElse = Convert.ToBoolean(row["isElse"] == DBNull.Value ? false : row["isElse"]);

                Guid rule;
                if (row["guidRule"] != null && !string.IsNullOrEmpty(row["guidRule"].ToString()) && !row["guidRule"].ToString().Equals(Guid.Empty.ToString()))
                {
                    rule = Guid.Parse(row["guidRule"].ToString());
                }
                else
                {
                    rule = SystemRuleManager.Get("False").RuleGuid;
                }

                taskOutput = new CTaskOutput(alTransitionConditionId, tcName, tcDisplayName, isElse, rule, transition);
            }
            if (dtTaskOutput != null)
                dtTaskOutput.Dispose();

            // Returns null when the transition has no condition row.
            return taskOutput;
        }

        /// <summary>
        /// Gets the process definition associated with this task
        /// </summary>
        /// <returns>Process definition object</returns>
        public CProcessDefinition getProcessDefinition()
        {
            return CProcessDefinitionManager.getProcessDefinitionFromTask(this.iId);
        }

        #endregion
    }
}
