namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Contains the possible values of the Loop Type property.
	/// </summary>
	public enum LoopType
	{
		/// <summary>
		/// No loop.
		/// </summary>
		None,
		/// <summary>
		/// Standard.
		/// </summary>
		Standard,
		/// <summary>
		/// Multiple instance.
		/// </summary>
		MultiInstance
	}
}
