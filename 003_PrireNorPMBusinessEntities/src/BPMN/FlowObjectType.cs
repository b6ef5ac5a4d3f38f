namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Contains the flow object types.
	/// </summary>
	public enum FlowObjectType
	{
		/// <summary>
		/// Activity.
		/// </summary>
		Activity,
		/// <summary>
		/// Event.
		/// </summary>
		Event,
		/// <summary>
		/// Gateway.
		/// </summary>
		Gateway
	}
}
