namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Contains the possible status values of an activity.
	/// </summary>
	public enum Status
	{
		/// <summary>
		/// None.
		/// </summary>
		None,
		/// <summary>
		/// Ready.
		/// </summary>
		Ready,
		/// <summary>
		/// Active.
		/// </summary>
		Active,
		/// <summary>
		/// Cancelled.
		/// </summary>
		Cancelled,
		/// <summary>
		/// Aborting.
		/// </summary>
		Aborting,
		/// <summary>
		/// Aborted.
		/// </summary>
		Aborted,
		/// <summary>
		/// Completing.
		/// </summary>
		Completing,
		/// <summary>
		/// Completed.
		/// </summary>
		Completed,
		Closed,
		Open,
		Pending,
		Return,
		Skipped,
		Suspend,
		Suspended,
		Terminated,
		Undefinied,
	}
}
