namespace PrireNor.PL.Entities.Validations.Advise.VisitorFormatter
{
	/// <summary>
	/// Describes the different types of expression that can be represented within a string.
	/// </summary>
	public enum EExpressionType
	{
		/// <summary>
		/// None is declared last, so it gets the value 4 and is not the default. The default value
		/// 0 is Name.
		/// </summary>
		Name,
		Id,
		Title,
		XPath,
		None
	}
}
