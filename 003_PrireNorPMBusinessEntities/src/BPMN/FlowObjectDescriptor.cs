using System;

namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Describes a flow object.
	/// </summary>
	[Serializable]
	public struct FlowObjectDescriptor
	{
		/// <summary>
		/// Flow object type.
		/// </summary>
		public FlowObjectType Type;
		/// <summary>
		/// Activity description.
		/// </summary>
		public ActivityDescriptor ActivityDescription;
		/// <summary>
		/// Event description.
		/// </summary>
		public EventDescriptor EventDescription;
		/// <summary>
		/// Gateway description.
		/// </summary>
		public GatewayDescriptor GatewayDescription;
	}
}
