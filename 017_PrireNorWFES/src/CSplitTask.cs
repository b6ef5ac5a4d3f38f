using System;
using System.Collections.Generic;
using PrireNor.Defs;

namespace PrireNor.WFES
{
	/// <summary>
	///   Class that represents a BPD Split task (gateway construct).
	/// </summary>
	public class CSplitTask : CTask
	{
		#region methods

		/// <summary>
		///   Method invoked when the token gets into a task.
		/// </summary>
		/// <param name="tskEvtType">Event that triggers that status change.</param>
		/// <param name="workItem">WorkItem to change status on.</param>
		public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
		{
			// Every valid outgoing transition is taken at once; the count is stored so the
			// matching join knows how many branches to wait for.
			List<CTransition> alValidTransitions = getValidTransitions(workItem, 0, true, true);

			registerExitCount(workItem, alValidTransitions);

		    // The "AST" entry in the operation cache sums the branch count per case, so two splits
		    // with 3 and 2 branches leave 5.
		    if (Cache.CCacheManager.OperationCache.GetData("AST", workItem.Process.Id.ToString()) == null)
			{
                Cache.CCacheManager.OperationCache.Add("AST", workItem.Process.Id.ToString(), alValidTransitions.Count);
			}
			else
			{
                Cache.CCacheManager.OperationCache.Add("AST", workItem.Process.Id.ToString(),
                    Convert.ToInt32(Cache.CCacheManager.OperationCache.GetData("AST", workItem.Process.Id.ToString())) + alValidTransitions.Count);
			}
				workItem.Process.doTransitions(workItem, alValidTransitions, false);
		}

		#endregion

		/// <summary>
		/// Register the split task exit count
		/// </summary>
		/// <param name="workItem">The workItem related with this task</param>
		/// <param name="alValidTransitions">Transitions that need to be done.</param>
		private void registerExitCount(CWorkItem workItem, List<CTransition> alValidTransitions)
		{
			_taskDA.RegisterSplitExitCount(workItem.Id, workItem.Process.Id, workItem.Task.Id, alValidTransitions.Count);
		}
	}
}
