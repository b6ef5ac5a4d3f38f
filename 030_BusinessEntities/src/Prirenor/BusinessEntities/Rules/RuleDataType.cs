namespace Prirenor.BusinessEntities.Rules
{
	/// <summary>
	/// Enumeration defining data type of the rule, includes int, string, double, date time and boolean
	/// </summary>
	public enum RuleDataType
	{

		/// <summary>
		/// Object data type
		/// </summary>
		Object = 1,

		/// <summary>
		/// Integer 
		/// </summary>
		Int = 2,

		/// <summary>
		///  String
		/// </summary>
		String = 3,

		/// <summary>
		/// Double
		/// </summary>
		Double = 4,

		/// <summary>
		/// Date Time
		/// </summary>
		DateTime = 5,

		/// <summary>
		/// Boolean
		/// </summary>
		Boolean = 6
	}
}
