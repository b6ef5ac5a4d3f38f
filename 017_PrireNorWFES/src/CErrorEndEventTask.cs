using System;

using PrireNor.Log;
using PrireNor.Defs;

using PrireNor.Rules;
using PrireNor.EntityManager;

namespace PrireNor.WFES
{
	/// <summary>
	/// Error end event: cancels the scope, marks the parent workitem as errored and throws to the
	/// sub-process handler.
	/// </summary>
	public class CErrorEndEventTask: CTask
	{
		#region Constructors | Constructores

		public CErrorEndEventTask() : base() { }

		#endregion

		#region Event's methods | Métodos de Eventos

		/// <summary>
		/// Transfers to workitem transfer, transitions, and notification ofassigned tasks
		/// </summary>
		/// <param name="tskEvtType">Type of event that triggered the transaction</param>
		/// <param name="workItem">Workitem to transfer</param>
		public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
		{
			//Error End Event only can be used inside a Sub Process
            if (workItem.Scope == null)
                throw new ExceptionManagement.WFE.ScopeNotFoundException(BaseApplicationException.ENumberError.e783,
                    Prirenor.UtilCommon.CResources.GetResourceString("CException_SubProcessException", "Error End Event must be used inside a Sub Process"));

			// Cancellation runs before the parent is marked, and both come before the throw ends
			// the method.
			workItem.doCancellation();

            //Set parent workItem state
            if (workItem.ParentWorkItemId > 0)
            {
                CWorkItem workItemParent = CWorkItemManager.getWorkItemById(workItem.Process, workItem.ParentWorkItemId);
                // A missing parent is skipped quietly and the exception is still thrown.
                if (workItemParent != null)
                    workItemParent.WorkItemState = EWorkItemState.Exception;
            }
			throw new CSubProcessException(workItem);			
		}

		#endregion
	}
}
