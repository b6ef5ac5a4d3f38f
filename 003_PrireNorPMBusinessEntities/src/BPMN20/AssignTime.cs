namespace PrireNor.PM.BusinessEntities.BPMN20
{
	/// <summary>
	/// Assign time of expression .
	/// </summary>
	public enum AssignTime
	{
		/// <summary>
		/// Assign item at start.
		/// </summary>
		Start,
		/// <summary>
		/// Assign item at end.
		/// </summary>
		End
	}
}
