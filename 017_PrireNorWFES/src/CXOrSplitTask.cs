using System;
using System.Collections.Generic;

using PrireNor.Defs;

namespace PrireNor.WFES
{	/// <summary>
	/// This class allows to explain the description of the task - xor split 
	/// </summary> 
	public class CXOrSplitTask : CSplitTask
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public CXOrSplitTask()
		{
		}

		#endregion

		/// <summary>
		/// Initial Method, invoked before the pre-rules
		/// </summary>
		/// <param name='tskEvtType'>Task Event Type</param>
		/// <param name='workItem'>WorkItem Object</param>
		/// <returns></returns>
		public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
		{
            // Unlike the join, only transitions whose conditions pass are followed, so one branch
            // is taken.
            List<CTransition> validTransitions = getValidTransitions(workItem, 1, true, true);

			// Process transitions
			workItem.Process.doTransitions(workItem, validTransitions);
		}
	}
}
