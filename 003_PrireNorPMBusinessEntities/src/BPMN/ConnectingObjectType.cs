namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Contains the types of connecting objects.
	/// </summary>
	public enum ConnectingObjectType
	{
		/// <summary>
		/// Sequence flow.
		/// </summary>
		SequenceFlow,
		/// <summary>
		/// Message flow.
		/// </summary>
		MessageFlow,
		/// <summary>
		/// Association.
		/// </summary>
		Association,
		None,
	}
}
