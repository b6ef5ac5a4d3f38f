/*
 * Runs an automatic task's entry logic, then registers an asynchronous workitem for it instead of
 * taking its transitions. Errors from processEvent roll back and rethrow, and unexpected ones are
 * logged and wrapped first. Off the scheduler with feedback wanted, the async workitem is created
 * waiting for restart. Otherwise it is created in a supervising state, and if creation returns
 * more than -1 the workitem id is added to a list in the operation cache.
 */
using System;
using System.Collections.Generic;

using PrireNor.Defs;
using PrireNor.Log;
using PrireNor.Cache;

namespace PrireNor.WFES
{
    public class CAutomaticAsynchTask : CAutomaticTask
    {

        #region Properties

        /// <summary>
        /// Read once when the type is initialized; only the exact string "1" turns feedback on for
        /// all async workitems.
        /// </summary>
        private static readonly bool SHOW_FEEDBACK_ALWAYS = Prirenor.Settings.CSettingsFactory.Settings["ShowFeedbackForAllAsyncWorkitems"] == "1";

        #endregion

        #region Constructors | Constructores

        public CAutomaticAsynchTask()
			: base()
		{
		}

		#endregion
        #region Event's methods | Métodos de Eventos

        /// <summary>
		/// Transfers to workitem transfer, transitions, and notification ofassigned tasks
		/// </summary>
		/// <param name="tskEvtType">Type of event that triggered the transaction</param>
		/// <param name="workItem">Workitem to transfer</param>
		public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
		{
			try
			{
				processEvent(tskEvtType, workItem);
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
					String.Format(
						Prirenor.UtilCommon.CResources.GetResourceString("CAutomaticTask_Failed", "Automatic task failed. idTask={0}, idCase={1}. {2}"),
						workItem.Task.Id,
						workItem.Process.Id,
						exc.Message),
					exc);
			}
			// Create the workitem for the asynchronous action
			if (!WFEExecutionContext.IsProcessingOnScheduler && (SHOW_FEEDBACK_ALWAYS || bShowFeedback))
			{
				workItem.Process.createAsynchWorkitem(workItem, Prirenor.UtilCommon.Scheduler.Enum.EAsynchWorkitemState.WaitingRestart, true);
			}
			else if (workItem.Process.createAsynchWorkitem(workItem, Prirenor.UtilCommon.Scheduler.Enum.EAsynchWorkitemState.SupervisingProcess, false) > -1)
			{
				//List of async Workitems created on OperationCache
				List<long> lAsynchWICreated = PrireNor.Cache.CCacheManager.OperationCache.AddOrGetData("CREATEDASY", "CREATEDASY", () => lAsynchWICreated = new List<long>());
				// The list sits under one fixed key pair, so ids from every process collect in the
				// same list.
				lAsynchWICreated.Add(workItem.Id);
			}
		}

        #endregion
    }
}
