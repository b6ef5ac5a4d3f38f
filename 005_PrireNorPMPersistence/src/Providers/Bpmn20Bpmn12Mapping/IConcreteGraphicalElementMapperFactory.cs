namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Selects the graphical element mapper by the runtime type of the element in either notation.
	/// AllMappers lets callers run the association step on every mapper.
	/// </summary>
	internal interface IConcreteGraphicalElementMapperFactory
	{
		/// <summary>
		/// Gets all mappers.
		/// </summary>
		/// <value>
		/// All mappers.
		/// </value>
		List<IConcreteGraphicalElementMapper> AllMappers { get; }

		/// <summary>
		/// Gets the mapper from bpmn12.
		/// </summary>
		/// <param name="bpmn12Key">The bpmn12 key.</param>
		IConcreteGraphicalElementMapper GetMapperFromBpmn12(Type bpmn12Key);

		/// <summary>
		/// Gets the mapper from bpmn20.
		/// </summary>
		/// <param name="bpmn20Key">The bpmn20 key.</param>
		IConcreteGraphicalElementMapper GetMapperFromBpmn20(Type bpmn20Key);
	}
}
