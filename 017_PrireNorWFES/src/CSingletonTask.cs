using Prirenor.UtilCommon;using PrireNor.Defs;


namespace PrireNor.WFES
{
	/// <summary>
	/// Class that represents a BPD Singleton Task
	/// </summary>
	public class CSingletonTask:CUserInteractionTask
	{
		#region Constructor
        
		/// <summary>
		/// Constructor 
		/// </summary>	
		public CSingletonTask():base()
		{
		}

		#endregion
		
		#region Methods

		/// <summary>
		///   Method invoked when the token gets into a task.
		/// </summary>
		/// <param name="tskEvtType">Event that triggers that status change.</param>
		/// <param name="workItem">WorkItem to change status on.</param>
		public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
		{
			// The base entry, which does the assignment, runs only when nobody is assigned yet, so
			// entering again keeps the existing single assignment.
			if (workItem.Assignees.Count == 0)
			{
				base.onEnter(tskEvtType, workItem);
			}
		}
		#endregion
	}
}
