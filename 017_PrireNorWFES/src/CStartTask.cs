using PrireNor.Defs;using PrireNor.WFES.DA;

namespace PrireNor.WFES
{
	/// <summary>
	///   Class that represents the BPD Start task.
	/// </summary>
	public class CStartTask : CTask
	{
		#region Methods

		/// <summary>
		///   Method invoked when the token gets into a task.
		/// </summary>
		/// <param name="tskEvtType">Event that triggers that status change.</param>
		/// <param name="workItem">WorkItem to change status on.</param>
		public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
		{
			// Alarms and the case-user link are registered before the token leaves, and the
			// transitions run recursively.
			workItem.Process.registerAlarms();
			CProcessManagerDA processManagerDA = new CProcessManagerDA();
			processManagerDA.addProcessUser(workItem.Process.Id, workItem.Process.WorkingCredential.UserId);
			workItem.Process.doTransitions(workItem, workItem.Task.Transitions, false, false, false, true/*recursive*/);
		}

		#endregion
	}
}
