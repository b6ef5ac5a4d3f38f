namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Contains the event types.
	/// </summary>
	public enum EventType
	{
		/// <summary>
		/// Start event.
		/// </summary>
		Start,
		/// <summary>
		/// End event.
		/// </summary>
		End,
		/// <summary>
		/// Intermediate event.
		/// </summary>
		Intermediate,
		EndEvent,
		IntermediateEvent,
		StartEvent,
	}
}
