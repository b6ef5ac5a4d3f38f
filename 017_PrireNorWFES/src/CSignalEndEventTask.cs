using System;
using PrireNor.Log;
using PrireNor.Cache;
using PrireNor.Commons;
using PrireNor.EntityManager.Entities;
using PrireNor.Log.Extended;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.WFES.DA;
using PrireNor.WFES.ExceptionManagement;
using PrireNor.WFES.ExceptionManagement.WFE;
using PrireNor.Defs;
using Prirenor.UtilCommon;
using PrireNor.WFES.Util;

namespace PrireNor.WFES
{
	/// <summary>
	/// End event that sends a signal.
	/// </summary>
	public class CSignalEndEventTask : CSignalEventTask
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="CSignalEndEventTask"/> class.
		/// </summary>
		public CSignalEndEventTask()
		{
		}
		
		public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
		{
			// Checks task initialization
			processEvent(tskEvtType, workItem);

			// Sends the signal to any process if they are waiting
			SendSignal(workItem);

			// The work item is closed before the token check so it no longer counts as a live
			// token.
			CTerminateTask.closeWorkItem(workItem);

			Object ancestor = CCacheManager.OperationCache.GetData("AST", workItem.Process.Id.ToString());
            // The case is ended only when no ancestor id is cached for it, or the cached id is 0
            // or less.
            if (ancestor == null || (ancestor != null && Convert.ToInt32(ancestor) <= 0))
                CTokenCollectorTask.terminateProcessIfNoMoreTokens(workItem, false);
		}
	}
}
