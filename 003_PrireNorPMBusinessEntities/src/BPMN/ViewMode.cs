namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Contains the view modes to be considered by the diagram.
	/// </summary>
	public enum ViewMode
	{
		/// <summary>
		/// Shows all the elements.
		/// </summary>
		ShowAll,
		/// <summary>
		/// Shows the selected element.
		/// </summary>
		Cursor
	}
}
