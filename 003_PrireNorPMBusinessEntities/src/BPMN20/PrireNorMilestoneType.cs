namespace PrireNor.PM.BusinessEntities.BPMN20
{
	/// <summary>
	/// An enumeration that contains the list of milestone types.
	/// </summary>
	public enum PrireNorMilestoneType
	{
		/// <summary>
		/// None type.
		/// </summary>
		None,
		/// <summary>
		/// Case creation type.
		/// </summary>
		CaseCreation,
		/// <summary>
		/// Process creation type.
		/// </summary>
		Process
	}
}
