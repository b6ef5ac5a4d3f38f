namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Selects a flow element mapper by runtime type. AllMappers is used for passes that have to
	/// reach every mapper.
	/// </summary>
	internal interface IConcreteFlowElementMapperFactory
	{
		/// <summary>
		/// Gets all mappers.
		/// </summary>
		/// <value>
		/// All mappers.
		/// </value>
		List<IConcreteFlowElementMapper> AllMappers { get; }

		/// <summary>
		/// Gets the mapper from bpmn12.
		/// </summary>
		/// <param name="bpmn12Key">The bpmn12 key.</param>
		IConcreteFlowElementMapper GetMapperFromBpmn12(Type bpmn12Key);

		/// <summary>
		/// Gets the mapper from bpmn20.
		/// </summary>
		/// <param name="bpmn20Key">The bpmn20 key.</param>
		IConcreteFlowElementMapper GetMapperFromBpmn20(Type bpmn20Key);
	}
}
