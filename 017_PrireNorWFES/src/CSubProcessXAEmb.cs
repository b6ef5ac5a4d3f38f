using PrireNor.Defs;

namespace PrireNor.WFES
{
	/// <summary>
	///   Class that represents a subprocess external task.
	/// </summary>
	public class CSubProcessXAEmb : CModuleTask
	{
		#region Constructor

		/// <summary>
		///   Constructor
		/// </summary>
		public CSubProcessXAEmb() : base()
		{
		}

		#endregion

		#region Methods

		/// <summary>
		///   This method determines if SubProcessXA is to created and which one
		/// </summary>
		/// <param name="tskEvtType">Event that triggers that Onexit</param>
		/// <param name="workItem">WorkItem to change status</param>
		public override void onExit(ETaskEventType tskEvtType, CWorkItem workItem)
		{
		}

		/// <summary>
		///   This method executes the task
		///   Depending on the task configuration, it assigns it to users and starts timers.
		/// </summary>
		/// <param name="tskEvtType">Event that triggers that status change</param>
		/// <param name="workItem">WorkItem to change status</param>
		public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
		{
			// The module definition is chosen the same way as for sub-cases, but the current case
			// itself goes to that definition's initial task.
			doModule(workItem);
		}

		/// <summary>
		///   Method that examines if the module needs to be instantiated.
		/// </summary>
		/// <param name="workItem"></param>
		private void doModule(CWorkItem workItem)
		{
			if (workItem != null)
			{
				CProcessDefinition procDef = null;
				procDef = SubProcDefIdToCreate == 0
							 ? CProcessDefinitionManager.getProcessDefinition(workItem.Process.WorkingCredential, SubProcDefClassIdToCreate)
							 : CProcessDefinitionManager.GetExactProcessDefinition(workItem.Process.WorkingCredential, SubProcDefIdToCreate);

				// No new case is created here; the existing case moves to the embedded
				// definition's start.
				workItem.Process.goToTask(0, procDef.getInitialTaskId(), 0, workItem, false, false, false);
			}
		}

		#endregion
	}
}
