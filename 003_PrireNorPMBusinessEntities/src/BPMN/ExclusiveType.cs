namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Contains the exclusive gateway types.
	/// </summary>
	public enum ExclusiveType
	{
		/// <summary>
		/// Data based.
		/// </summary>
		Data,
		/// <summary>
		/// Event based.
		/// </summary>
		Event,
		DataBased,
		EventBased,
	}
}
