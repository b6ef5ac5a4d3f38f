using System;

using PrireNor.Defs;
using PrireNor.WFES.ExceptionManagement.WFE;

using Prirenor.DA;

namespace PrireNor.WFES
{
	using System.Linq.Expressions;
	using Prirenor.Archiving;
	using Prirenor.DA.Defs;
	using PrireNor.PAL;
	using PrireNor.Web.Interfaces;
	using Prirenor.Diagnostics;
	using Prirenor.Diagnostics.Collector;
	using Prirenor.UtilCommon;
	using global::Prirenor.MD.BusinessEntities;

	/// <summary>
	/// Esta clase permite explicar el comportamiento del task or join
	/// </summary> 
	public class CXOrJoinTask : CTask
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public CXOrJoinTask()
		{
		}

		#endregion

		/// <summary>
		/// Initial Method, invoked before the pre-rules.  
		/// </summary>
		/// <param name='tskEvtType'>Task Event Type</param>
		/// <param name='workItem'>WorkItem Object</param>
		/// <returns></returns>
		public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
		{
			// Process transitions
			workItem.Process.doTransitions(workItem, workItem.Task.Transitions);
		}

		/// <summary>
		/// Method invoked when the workitem exits the task.
		/// </summary>
		/// <param name='tskEvtType'>Task Event Type</param>
		/// <param name='workItem'>WorkItem Object</param>
		/// <returns></returns>							
		public override void onExit(ETaskEventType tskEvtType, CWorkItem workItem)
		{
			// On exit, only the cancellation check runs, which stops other pending branches.
			checkForCancellations(workItem);
		}
	}
}
