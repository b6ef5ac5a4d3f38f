namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Gateways
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;


	/// <summary>
	/// Selects a gateway mapper by gateway type in either notation. AllMappers serves the
	/// association passes.
	/// </summary>
	internal interface IConcreteGatewayMapperFactory
	{
		/// <summary>
		/// Gets all mappers.
		/// </summary>
		/// <value>
		/// All mappers.
		/// </value>
		List<IConcreteGatewayMapper> AllMappers { get; }

		/// <summary>
		/// Gets the mapper from bpmn12.
		/// </summary>
		/// <param name="bpmn12Key">The bpmn12 key.</param>
		IConcreteGatewayMapper GetMapperFromBpmn12(BusinessEntities.BPMN.GatewayType bpmn12Key);

		/// <summary>
		/// Gets the mapper from bpmn20.
		/// </summary>
		/// <param name="bpmn20Key">The bpmn20 key.</param>
		IConcreteGatewayMapper GetMapperFromBpmn20(BusinessEntities.BPMN20.GatewayType bpmn20Key);
	}
}
