namespace PrireNor.Defs.Render
{
	/// <summary>
	/// Enumerates the render versions available in the engine.
	/// </summary>
	public enum RenderVersion
	{
		/// <summary>
		/// Legacy version.
		/// </summary>
		HTML = 1,

		/// <summary>
		/// Currently supported version.
		/// </summary>
		JQUERY = 2,

		/// <summary>
		/// Currently not supported but reserved.
		/// </summary>
		XML = 3
	}
}
