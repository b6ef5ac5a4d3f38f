namespace PrireNor.PL.Entities.Util.Mapping
{
	/// <summary>
	/// Summary description for LinkType.
	/// </summary>
	public enum LinkType
	{
		/// <summary>
		/// None gets the implicit value 0, which is the default value.
		/// </summary>
		None,
		Right,
		Left
	}
}
