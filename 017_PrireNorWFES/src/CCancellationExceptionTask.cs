using PrireNor.Defs;

namespace PrireNor.WFES
{
	/// <summary>
	/// Cancellation end event: closes the workitem and then throws so the compensation manager
	/// takes over.
	/// </summary>
	public class CCancellationExceptionTask : CTask
	{
		#region Constructo

		public CCancellationExceptionTask() : base() { }

		#endregion

		#region Overrides methods

		/// <summary>
		/// Creates the compensation workitems
		/// </summary>
		/// <param name="tskEvtType">Task event type</param>
		/// <param name="workItem">Workitem being executed</param>
		public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
		{
			//Transfer the workitem
			workItem.processExit(false);

            //Cancellation Event only can be used inside a Sub Process
            if (workItem.Scope == null)
                throw new ExceptionManagement.WFE.ScopeNotFoundException(BaseApplicationException.ENumberError.e770,
                    Prirenor.UtilCommon.CResources.GetResourceString("CException_CancellationException", "Cancel Event must be used inside a Sub Process"));

			//Send this exception to the specific manager
			// Don't put any code after this throw ...
			throw new CCompensationException(workItem);
		}

		#endregion

	}
}
