/*
 * Sends a workitem only down the normal transitions that getValidTransitions accepts, with both
 * flags true, and hands that list to the process to carry out.
 */
using System.Collections.Generic;

using PrireNor.Defs;
using PrireNor.Authentication;
using PrireNor.EntityManager;
using PrireNor.Log;

namespace PrireNor.WFES
{
	public class CDecisionTask : CTask
	{
		#region Constructors | Constructores

		public CDecisionTask() : base() { }

		#endregion

		#region Event's methods | Métodos de Eventos

		/// <summary>
		/// When a new instance
		/// </summary>
		/// <param name="tskEvt">Task event</param>		
		/// <param name="workItem">Workitem</param>		
		public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
		{
			List<CTransition> lTransitions = null;
			// Both validation flags are on, unlike the conditional join, which passes false for
			// both.
			lTransitions = getValidTransitions(workItem, (int)ETransitionType.Normal, true, true);

			// Take next step
			workItem.Process.doTransitions(workItem, lTransitions);
		}

		#endregion
	}
}
