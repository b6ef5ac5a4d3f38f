namespace PrireNor.PM.BusinessEntities.Common
{
	/// <summary>
	/// Contains the possible view modes.
	/// </summary>
	public enum ViewMode
	{
		/// <summary>
		/// Edition mode.
		/// </summary>
		Edition,
		/// <summary>
		/// Browse mode.
		/// </summary>
		Browse,
		/// <summary>
		/// Presentation mode.
		/// </summary>
		Presentation
	}
}
