using System;

namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Describes a gateway.
	/// </summary>
	[Serializable]
	public struct GatewayDescriptor
	{
		/// <summary>
		/// Gateway type.
		/// </summary>
		public GatewayType Type;
		/// <summary>
		/// Exclusive type.
		/// </summary>
		public ExclusiveType ExclusiveType;
	}
}
