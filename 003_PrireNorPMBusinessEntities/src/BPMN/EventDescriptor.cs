using System;

namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Describes an event by its type and its detail type.
	/// </summary>
	[Serializable]
	public struct EventDescriptor
	{
		/// <summary>
		/// Event type.
		/// </summary>
		public EventType Type;
		/// <summary>
		/// Event detail type.
		/// </summary>
		public EventDetailType EventDetailType;
	}
}
