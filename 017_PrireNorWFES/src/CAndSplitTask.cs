using System;

using PrireNor.Log;
using PrireNor.Defs;
using PrireNor.Rules;
using PrireNor.EntityManager;
using PrireNor.Cache;

namespace PrireNor.WFES
{
	/// <summary>
	/// Split that fires every outgoing transition and adds their count to the per-process token
	/// total the joins read.
	/// </summary>
	public class CAndSplitTask : CSplitTask
	{
		#region Constructors | constructores

		public CAndSplitTask() : base() { }

		#endregion

		#region Event's methods | Métodos de Eventos

		/// <summary>
		/// Transfiere al workitem las transiciones y aviso de tareas asignadas
		/// </summary>
		/// <param name="tskEvt">Tipo de evento que motivo la transacción</param>
		/// <param name="workItem">Workitem que desea transferir</param>
		public override void onEnter(ETaskEventType tskEvt, CWorkItem workItem)
		{
			//Agregar la cuenta de los tokens que deben ser colectados por los ANDJoin.
			//En memoria se tendrá la cuenta de los tokens hijos que se han creado para el proceso, esta suma la lanzan los andsplit.


			Object currentTokenNumber = CCacheManager.OperationCache.GetData("AST", workItem.Process.Id.ToString());
			// First split for the process seeds the total, later ones add to it; two splits of 3
			// and 2 transitions give 5.
			if (currentTokenNumber == null)
			{
				CCacheManager.OperationCache.Add("AST", workItem.Process.Id.ToString(), workItem.Task.Transitions.Count);
			}
			else
			{
				CCacheManager.OperationCache.Add("AST", workItem.Process.Id.ToString(), (Convert.ToInt32(currentTokenNumber) + workItem.Task.Transitions.Count));
			}
			// Transitions run after the counter is updated, so the joins downstream see the new
			// total.
			workItem.Process.doTransitions(workItem, workItem.Task.Transitions);
		}

		#endregion
	}
}
