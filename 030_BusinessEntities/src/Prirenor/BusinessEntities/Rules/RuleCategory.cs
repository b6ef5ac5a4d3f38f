namespace Prirenor.BusinessEntities.Rules
{

	#region Enums

	/// <summary>
	/// Definition of the rule categories
	/// </summary>
	public enum RuleCategory
	{
		/// <summary>
		/// Scripting rule
		/// </summary>
		Scripting = 1,

		/// <summary>
		/// Boolean option
		/// </summary>
		Boolean = 2,

		/// <summary>
		///  Radication number
		/// </summary>
		RadicationNumber = 3,

		/// <summary>
		/// User set
		/// </summary>
		UserSet = 4,

		/// <summary>
		/// All
		/// </summary>
		All = 7

	}
	#endregion
}
