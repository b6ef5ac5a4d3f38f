namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Specifies the assignment time value.
	/// </summary>
	public enum AssignTime
	{
		/// <summary>
		/// Assign at start.
		/// </summary>
		Start,
		/// <summary>
		/// Assign at end.
		/// </summary>
		End
	}
}
