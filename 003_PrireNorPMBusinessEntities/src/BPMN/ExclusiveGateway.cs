using System;

namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Clase abstracta para exclusive gateway
	/// </summary>
	[Serializable]
	public abstract class ExclusiveGateway : Gateway
	{
		/// <summary>
		/// Tipo del elemento
		/// </summary>
		public override GatewayType GatewayType
		{
			get
			{
				// The exclusive gateway kind is fixed here. Subclasses differ only in
				// ExclusiveType.
				return GatewayType.Exclusive;
			}
		}

		/// <summary>
		/// Tipo de exclusividad
		/// </summary>
		public abstract ExclusiveType ExclusiveType
		{
			get;
		}
	}
}
