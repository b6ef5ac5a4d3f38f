namespace PrireNor.PL.Entities.Util.Mapping
{
	/// <summary>
	/// Indicates the type of the PrireNor function
	/// </summary>
	public enum FunctionType
	{
		/// <summary>
		/// None gets the implicit value 0, which is the default value.
		/// </summary>
		None,
		Constant,
		CommonOperator,
		SpecialOperation
	}
}
