using System;
using System.Collections.Generic;

using PrireNor.Log;
using PrireNor.Defs;
using PrireNor.Rules;
using PrireNor.Cache;

namespace PrireNor.WFES
{
	/// <summary>
	/// Join that fires on each arrival along the conditional transitions that are valid, without
	/// waiting for a token count.
	/// </summary>
	public class CConditionalJoinTask : CAndJoinTask
	{
		#region Constructors | Constructores

		public CConditionalJoinTask(): base() 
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
			// With no valid transition the workitem stays at the join and nothing is thrown.
			List<CTransition> lTransitions = getValidTransitions(workItem, (int)ETransitionType.Normal, false, false); //No local validation, no global validation
			if (lTransitions.Count > 0)
			{
				// Take next step
				workItem.Process.doTransitions(workItem, lTransitions);
			}
		}

		#endregion
	}
}
