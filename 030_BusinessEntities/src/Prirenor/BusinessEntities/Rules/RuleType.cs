namespace Prirenor.BusinessEntities.Rules
{

	#region Enums

	/// <summary>
	/// Defines the rule type
	/// </summary>
	public enum RuleType
	{

		/// <summary>
		/// Store reusable rules
		/// </summary>
		Library = 1,

		/// <summary>
		/// For exection libraries
		/// </summary>
		Execution = 2,

		/// <summary>
		/// Boolean expressions
		/// </summary>
		BooleanExpression = 3
	}
	#endregion
}
