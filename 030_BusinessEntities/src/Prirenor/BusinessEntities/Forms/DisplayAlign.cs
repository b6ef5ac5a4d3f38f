namespace Prirenor.BusinessEntities.Forms
{
	/// <summary>
	/// BPM - Core DisplayAlign
	/// Class enum Type for "displayAlign" node property
	/// </summary>
	public enum DisplayAlign
	{
		/// <summary>
		/// Default Align
		/// </summary>
		Default = 1,

		/// <summary>
		/// Align Left
		/// </summary>
		Left = 2,

		/// <summary>
		/// Center Align
		/// </summary>
		Center = 3,

		/// <summary>
		/// Align Right
		/// </summary>
		Right = 4,

		/// <summary>
		/// Justify the content
		/// </summary>
		Justify = 5
	}
}
