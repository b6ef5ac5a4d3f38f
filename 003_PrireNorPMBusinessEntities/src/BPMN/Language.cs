namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Contains the possible languages.
	/// </summary>
	public enum Language
	{
		/// <summary>
		/// English language.
		/// </summary>
		English,
		/// <summary>
		/// Spanish language.
		/// </summary>
		Spanish
	}
}
