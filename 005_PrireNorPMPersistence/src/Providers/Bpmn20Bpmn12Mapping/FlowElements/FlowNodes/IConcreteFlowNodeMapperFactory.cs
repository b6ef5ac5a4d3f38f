namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;

	/// <summary>
	/// Selects a flow node mapper by FlowObjectType on the 1.2 side or FlowNodeType on the 2.0
	/// side.
	/// </summary>
	internal interface IConcreteFlowNodeMapperFactory
	{
		/// <summary>
		/// Gets all mappers.
		/// </summary>
		/// <value>
		/// All mappers.
		/// </value>
		List<IConcreteFlowNodeMapper> AllMappers { get; }

		/// <summary>
		/// Gets the mapper from bpmn12.
		/// </summary>
		/// <param name="bpmn12Key">The bpmn12 key.</param>
		IConcreteFlowNodeMapper GetMapperFromBpmn12(FlowObjectType bpmn12Key);

		/// <summary>
		/// Gets the mapper from bpmn20.
		/// </summary>
		/// <param name="bpmn20Key">The bpmn20 key.</param>
		IConcreteFlowNodeMapper GetMapperFromBpmn20(FlowNodeType bpmn20Key);
	}
}
