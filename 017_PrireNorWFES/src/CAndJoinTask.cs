using System.Collections.Generic;

using PrireNor.Log;
using PrireNor.Defs;
using LanguageExt;
using static LanguageExt.Prelude;
using PrireNor.Cache;
using PrireNor.Globalization;
using PrireNor.Authentication;
using PrireNor.EntityManager;
using PrireNor.Rules;
using Prirenor.MD.Services;
using PrireNor.Configuration;
using PrireNor.WFES.DA;
using Prirenor.Injection;
using Prirenor.Metadata.Configuration;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES
{
	/// <summary>
	/// Join that waits until the counted tokens reach the expected number before it continues along
	/// its transitions.
	/// </summary>
	public class CAndJoinTask : CXOrJoinTask
	{
		#region Eventos

		/// <summary>
		/// Fired When a new instance reaches a merge gateway
		/// </summary>
		public override void onEnter(ETaskEventType tskEvt, CWorkItem workItem)
		{
			// Mark merge as closed
			if (WFEExecutionContext.IsProcessingOnScheduler && ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service.GetValue(PrirenorInfoKeys.ConnectionMode) == "2")
			{
				// Mark as closed both of and and close workitem
				var workItemManagerDA = new CWorkItemManagerDA();
				// Only on the scheduler with connection mode "2" the workitem is closed in storage
				// before the token count is read.
				workItemManagerDA.MarkWorkItemAsClosed(workItem.Id, true, true);
			}

			// Add token into token collection
			int tokenExpectedMin = getTokenNumberToWaitfor(workItem);
			// With tokens still missing the workitem just stays here; a later arrival that reaches
			// the minimum fires the transitions once.
			if (getCurrentTokenNumber(workItem) >= tokenExpectedMin)
			{
				// Records this join as closed for the process so the rest of the operation can see
				// which joins already fired.
				AddJoinTaskToOperationalCache("TRACOUNCLO", workItem);

				if (ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service.GetValue(PrirenorInfoKeys.ConnectionMode) == "2")
				{
					AddJoinTaskToOperationalCache("CLOWITOUPTRCOUNT", workItem);
				}

				// Take next step
				workItem.Process.doTransitions(workItem, workItem.Task.Transitions);
			}
		}


		#endregion

		#region Methods
		/// <summary>
		/// Gets the number of tokens the join must wait for
		/// </summary>
		/// <param name="workItem">WorkItem</param>
		/// <returns>The number of expected tokens, 0 when there is no workitem</returns>
		protected virtual int getTokenNumberToWaitfor(CWorkItem workItem)
		{
			// Returns 0 for a null workitem, so a null one is never made to wait.
			int iRet = 0;

			if (workItem != null)
			{
				iRet = _taskDA.GetTokenNumberToWaitFor(workItem.Task.Id);
			}
			return iRet;
		}

		protected virtual int getCurrentTokenNumber(CWorkItem workItem)
		{
			int iRet = 0;

			if (workItem != null)
			{
				iRet = _taskDA.GetCurrentTokenNumber(workItem.Process.Id,workItem.Id, workItem.Task.Id);
			}

			return iRet;
		}

		/// <summary>
		/// The list is created on first use per prefix and process id, then appended in place; one
		/// task id can appear more than once.
		/// </summary>
		private void AddJoinTaskToOperationalCache(string prefix, CWorkItem workItem)
		{
			// Join tasks closed		
			List<int> _joinTaskClosed = PrireNor.Cache.CCacheManager.OperationCache.AddOrGetData(prefix, workItem.Process.Id.ToString(), () => new List<int>());

			// Add task closed
			_joinTaskClosed.Add(workItem.Task.Id);
		}



		#endregion
	}
}
