namespace PrireNor.PL.Entities.Util.Mapping
{
	/// <summary>
	/// Indicates theType of the table node
	/// </summary>
	public enum TableType
	{
		/// <summary>
		/// None gets the implicit value 0, which is the default value.
		/// </summary>
		None, 
		Main,
		Destiny,
		Source,
		Function
	}
}
