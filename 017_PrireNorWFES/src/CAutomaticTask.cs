/*
 * Drives an automatic task through its lifecycle events: doTask sends OnEnter, OnExit, OnCommit
 * and OnRollBack to the matching handler, and each handler runs processEvent for that event. Entry
 * failures roll back and rethrow, with unexpected errors logged and wrapped; on success, entry
 * always takes the task's outgoing transitions. Exit commits on success and passes unexpected
 * errors to HandlesException, which can turn a thread abort into a subprocess exception so an
 * exception transition can be taken. Commit and rollback errors are only logged, so a failing
 * rollback does not hide the error that caused it.
 */
#region Imports

using System;
using System.Security;
using System.Collections.Generic;
using System.Threading;

using PrireNor.Log;
using PrireNor.Defs;
using PrireNor.Authentication;
using PrireNor.Rules;
using PrireNor.Web.Interfaces.ProcessEngine.Models;
using PrireNor.WFES.ExceptionManagement.Interfaces;
using PrireNor.WFES.ExceptionManagement.WFE;
using PrireNor.WFES.DA;
using PrireNor.Configuration;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

#endregion

namespace PrireNor.WFES
{
    /// <summary>
    /// Class which capsulates the functionality of an system task
    /// </summary>
    public class CAutomaticTask : CTask
    {
        /// <summary>
        /// Fetched from the trace manager on each access rather than stored in a field.
        /// </summary>
        private Prirenor.Trace.Tracer Tracer
        {
            get { return Prirenor.Trace.TraceManager.GetTrace(Prirenor.Trace.PrireNorTraces.Workflow); }
        }
        /// <summary>
        /// Gets or set if do ShowOnTimeLine for metrics perpouse
        /// </summary>
        public bool ShowOnTimeLine { get; set; }
        #region Methods

        #region Constructor
        public CAutomaticTask()
            : base()
        {
        }
        #endregion

        /// <summary>
        /// Executes the task given
        /// </summary>
        /// <param name="tskEvt">Task event</param>
        /// <param name="workItem">Workitem</param>
        public override void doTask(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            Tracer.Begin($"ThreadId={Thread.CurrentThread.ManagedThreadId}-Executing task id={Id} Name={Name} DisplayName={DisplayName} on EventType{tskEvtType.ToString()} in Workitem={workItem.Id}");
            #region Begin parameter validation
            if (workItem is null) return;
            #endregion
            // Any other event type matches no case and does nothing.
            switch (tskEvtType)
            {
                case ETaskEventType.OnEnter:
                    onEnter(tskEvtType, workItem);
                    break;
                case ETaskEventType.OnExit:
                    onExit(tskEvtType, workItem);
                    break;
                // In this class only onExit requests the commit, after its own processEvent
                // succeeds.
                case ETaskEventType.OnCommit:
                    onCommit(tskEvtType, workItem);
                    break;
                case ETaskEventType.OnRollBack:
                    onRollBack(tskEvtType, workItem);
                    break;
            }
        }

        #region Event's methods

        /// <summary>
        /// Executes the task given
        /// </summary>
        /// <param name="tskEvtType">Task event</param>
        /// <param name="workItem">Workitem</param>
        public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            // Validation, compensation and subprocess exceptions are rolled back and rethrown
            // unchanged so callers can handle them by type; anything else is logged and wrapped
            // with the task and case ids, keeping the original as the inner exception.
            try
            {
                processEvent(tskEvtType, workItem);
            }
            catch (PrireNor.Defs.CValidationException)
            {
                doTask(ETaskEventType.OnRollBack, workItem);
                throw;
            }
            catch (CCompensationException)
            {
                doTask(ETaskEventType.OnRollBack, workItem);
                throw;
            }
            catch (CSubProcessException)
            {
                doTask(ETaskEventType.OnRollBack, workItem);
                throw;
            }
            catch (Exception exc)
			{
                registerErrorInEventLog(exc);
                doTask(ETaskEventType.OnRollBack, workItem);
                throw new Exception(
					String.Format(Prirenor.UtilCommon.CResources.GetResourceString("CAutomaticTask_Failed", "Automatic task failed. idTask={0}, idCase={1}. {2}"),
									workItem.Task.Id, workItem.Process.Id, exc.Message), exc);
            }
            // Always transfer
            workItem.Process.doTransitions(workItem, workItem.Task.Transitions);
        }

        /// <summary>
        /// Executes the task given
        /// </summary>
        /// <param name="tskEvtType">Task event</param>
        /// <param name="workItem">Workitem</param>
        public override void onExit(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            // The commit is inside the try, so a processEvent failure skips it and takes the
            // rollback paths instead.
            try
            {
                processEvent(tskEvtType, workItem);
                doTask(ETaskEventType.OnCommit, workItem);
            }
            catch (PrireNor.Defs.CValidationException)
            {
                doTask(ETaskEventType.OnRollBack, workItem);
                throw;
            }
            catch (CCompensationException)
            {
                doTask(ETaskEventType.OnRollBack, workItem);
                throw;
            }
            catch (CSubProcessException)
            {
                doTask(ETaskEventType.OnRollBack, workItem);
                throw;
            }
            catch (DoTransitionException)
            {
                // Transition errors pass through untouched, with no rollback or logging.
                throw;
            }
            catch (Exception exc)
            {
                // HandlesException throws on every path, so onExit never ends quietly after a
                // failure.
                HandlesException(exc, workItem);
            }
        }

        /// <summary>
        /// Walks the InnerException chain and returns true if any link is a ThreadAbortException.
        /// For example, an Exception wrapping a ThreadAbortException gives true, and a null
        /// argument gives false.
        /// </summary>
        public static bool IsThreadAbortException(Exception ex)
        {
            Exception exception = ex;
            while (exception != null)
            {
                if (exception is ThreadAbortException)
                    return true;
                else
                    exception = exception.InnerException;
            }
            return false;
        }

        /// <summary>
        /// Executes the task given
        /// </summary>
        /// <param name="tskEvtType">Task event</param>
        /// <param name="workItem">Workitem</param>
        public override void onCommit(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            // Errors are logged and swallowed, so a failed commit does not reach onExit's catch
            // blocks.
            try
            {
                processEvent(tskEvtType, workItem);
            }
            catch (Exception exc)
            {
                registerErrorInEventLog(exc);
            }
        }

        /// <summary>
        /// Executes the task given
        /// </summary>
        /// <param name="tskEvtType">Task event</param>
        /// <param name="workItem">Workitem</param>
        public override void onRollBack(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            // Swallowing here keeps a failed rollback from replacing the exception the caller is
            // about to rethrow.
            try
            {
                processEvent(tskEvtType, workItem);
            }
            catch (Exception exc)
            {
                registerErrorInEventLog(exc);
            }
        }

        #endregion

        /// <summary>
		/// Register an error in the event log
		/// </summary>
		/// <param name="ex">Thrown exception</param>
		protected void registerErrorInEventLog(Exception ex)
		{
            //Format the error message
            string sMessage = UtilServer.ExtractException(ex);

            //Write the error message in the event log
            Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(sMessage);
        }

        /// <summary>
        /// Handles exception management
        /// </summary>
        /// <param name="ex">Thrown exception</param>
        /// <param name="workItem">Workitem</param>
        protected void HandlesException(Exception ex, CWorkItem workItem)
        {
            // Parsed with Convert.ToInt32, so a non-numeric value throws; a missing or empty
            // setting leaves 0 and turns the abort handling off.
            string AllowErrorTransitionOnAsynchTaskTimeout = Prirenor.Settings.CSettingsFactory.Settings["AllowErrorTransitionOnAsynchTaskTimeout"];
            int iAllowErrorTransitionOnAsynchTaskTimeout = 0;
            if (!string.IsNullOrEmpty(AllowErrorTransitionOnAsynchTaskTimeout))
                iAllowErrorTransitionOnAsynchTaskTimeout = Convert.ToInt32(AllowErrorTransitionOnAsynchTaskTimeout);

            if (IsAsynchTask && iAllowErrorTransitionOnAsynchTaskTimeout == 1)
            {
                List<CTransition> lst;
                lst = workItem.Task.getTransitionEvent(ETransitionType.Exception);
                // With at least one exception transition and a thread abort anywhere in the chain,
                // Thread.ResetAbort cancels the abort, which the runtime would otherwise raise
                // again when the catch ends, and a CSubProcessException is thrown in its place.
                if (IsThreadAbortException(ex) && lst.Count > 0)
                {
                    Thread.ResetAbort();
                    throw new CSubProcessException();
                }
            }

            // These types are passed up as they are, with no log entry and no rollback here.
            if (ex is CInterfaceException || ex is ResponseErrorException || ex is CSubProcessException)
            {
                throw ex;
            }

            registerErrorInEventLog(ex);

            // Rollback runs after logging and before the wrapped WFESException is thrown with
            // error e895 and the task and case ids.
            doTask(ETaskEventType.OnRollBack, workItem);

            throw new WFESException(BaseApplicationException.ENumberError.e895,
                String.Format(Prirenor.UtilCommon.CResources.GetResourceString("CAutomaticTask_Failed", "Automatic task failed. idTask={0}, idCase={1}. {2}"),
					workItem.Task.Id, workItem.Process.Id, ex.Message), ex);
        }

		#endregion
	}
}
