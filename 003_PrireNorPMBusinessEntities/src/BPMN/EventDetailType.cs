namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Contains the possible event detail types.
	/// </summary>
	public enum EventDetailType
	{
		/// <summary>
		/// None.
		/// </summary>
		None,
		/// <summary>
		/// Message.
		/// </summary>
		Message,
		/// <summary>
		/// Timer.
		/// </summary>
		Timer,
		/// <summary>
		/// Error.
		/// </summary>
		Error,
		/// <summary>
		/// Conditional.
		/// </summary>
		Conditional,
		/// <summary>
		/// Link.
		/// </summary>
		Link,
		/// <summary>
		/// Signal.
		/// </summary>
		Signal,
		/// <summary>
		/// Compensate.
		/// </summary>
		Compensate,
		/// <summary>
		/// Cancel.
		/// </summary>
		Cancel,
		/// <summary>
		/// Terminate.
		/// </summary>
		Terminate,
		/// <summary>
		/// Multiple.
		/// </summary>
		Multiple,
		CancelEvent,
		CompensateEvent,
		Compensation,
		Condition,
		ConditionalEvent,
		ErrorEvent,
		LinkEvent,
		MessageEvent,
		MultipleEvent,
		MultipleEventBased,
		NoneEvent,
		Rule,
		SignalEvent,
		TerminateEvent,
		TimerEvent,
	}
}
