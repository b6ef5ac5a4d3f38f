namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.Artifacts
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;

	/// <summary>
	/// Selects an artifact mapper by element type in either notation. AllMappers exposes every
	/// mapper for the association pass.
	/// </summary>
	internal interface IConcreteArtifactMapperFactory
	{
		/// <summary>
		/// Gets all activity mappers.
		/// </summary>
		/// <value>
		/// All activity mappers.
		/// </value>
		List<IConcreteArtifactMapper> AllMappers { get; }

		/// <summary>
		/// Gets the mapper from BPMN12.
		/// </summary>
		/// <param name="bpmn12ElementType">Type of the bpmn12 element.</param>
		IConcreteArtifactMapper GetMapperFromBpmn12(BusinessEntities.BPMN.ElementType bpmn12ElementType);

		/// <summary>
		/// Gets the mapper from BPMN20.
		/// </summary>
		/// <param name="bpmn20ElementType">Type of the bpmn20 element.</param>
		IConcreteArtifactMapper GetMapperFromBpmn20(BusinessEntities.BPMN20.ElementType bpmn20ElementType);
	}
}
