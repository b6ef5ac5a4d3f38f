namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Contains the possible working modes.
	/// </summary>
	public enum Modes
	{
		/// <summary>
		/// Edition Mode.
		/// </summary>
		Edition,
		/// <summary>
		/// Browse Mode.
		/// </summary>
		Browse,
		/// <summary>
		/// Presentation Mode.
		/// </summary>
		Presentation
	}
}
