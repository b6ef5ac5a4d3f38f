namespace PrireNor.Defs.ValueObjects
{
	/// <summary>
	/// Tree Node types
	/// </summary>
	public enum TreeNodeType
	{
		/// <summary>
		/// No type defined
		/// </summary>
		None = 0,
		/// <summary>
		/// Applications
		/// </summary>
		Application = 1,
		/// <summary>
		/// Categories
		/// </summary>
		Category = 2,
		/// <summary>
		/// Processes
		/// </summary>
		LiveProcess = 3
	}       
}
