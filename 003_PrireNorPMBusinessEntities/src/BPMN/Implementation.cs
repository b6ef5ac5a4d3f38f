namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Specifies the task implementation.
	/// </summary>
	public enum Implementation
	{
		/// <summary>
		/// WebService implementation.
		/// </summary>
		WebService,
		/// <summary>
		/// Other implementation.
		/// </summary>
		Other,
		/// <summary>
		/// Unspecified implementation.
		/// </summary>
		Unspecified,
		Call,
		None,
		Task,
		Web,
	}
}
