namespace PrireNor.PM.BusinessEntities.BackwardCompatibility
{
	/// <summary>
	/// Contains open element types.
	/// </summary>
	public enum OpenedElementType
	{
		/// <summary>
		/// Diagram element.
		/// </summary>
		Diagram,
		/// <summary>
		/// Subprocess element.
		/// </summary>
		Subprocess,
		SubProcess,
	}
}
