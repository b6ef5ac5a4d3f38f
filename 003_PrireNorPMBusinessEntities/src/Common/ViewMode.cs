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
		Presentation,

		// Added: the modes the modeler window (PrireNor.PM.UI) names that none above stands for.
		Simulating, AuditSimulation, ModelExplorer, Bamp
	}
}
