namespace Prirenor.BusinessEntities.Rules
{
	#region Enums

	/// <summary>
	/// Definition of rule condition operator
	/// </summary>
	public enum RuleOperator
	{

		/// <summary>
		/// Equals
		/// </summary>
		Equals = 1,

		/// <summary>
		/// Less
		/// </summary>
		Less = 2,

		/// <summary>
		/// Greater
		/// </summary>
		Greater = 3,

		/// <summary>
		/// Less or Equal to
		/// </summary>
		LessOrEquals = 4,

		/// <summary>
		/// Greater or equals to
		/// </summary>
		GreaterOrEquals = 5,

		/// <summary>
		/// Not Equals
		/// </summary>
		NotEquals = 6,

		/// <summary>
		/// Like
		/// </summary>
		Like = 7,

		/// <summary>
		/// Is
		/// </summary>
		Is = 8,

		/// <summary>
		/// Is null
		/// </summary>
		IsNull = 9

	}
	#endregion
}
