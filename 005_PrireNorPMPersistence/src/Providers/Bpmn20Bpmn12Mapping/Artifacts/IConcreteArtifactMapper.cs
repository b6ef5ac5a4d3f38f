namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.Artifacts
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;

	/// <summary>
	/// Maps one concrete artifact kind. Its association methods take the full element list so they
	/// can resolve references after conversion.
	/// </summary>
	internal interface IConcreteArtifactMapper
	{
		/// <summary>
		/// Associates the BPMN12 elements.
		/// </summary>
		/// <param name="allElements">All elements.</param>
		void AssociateBpmn12Elements(List<GraphicalElement> allElements);

		/// <summary>
		/// Converts to BPMN12.
		/// </summary>
		/// <param name="bpmn20Artifact">The BPMN20 artifact.</param>
		GraphicalElement ToBpmn12(BusinessEntities.BPMN20.Artifact bpmn20Artifact);

		/// <summary>
		/// Converts to BPMN20.
		/// </summary>
		/// <param name="bpmn12Artifact">The BPMN12 artifact.</param>
		BusinessEntities.BPMN20.Artifact ToBpmn20(GraphicalElement bpmn12Artifact);

		/// <summary>
		/// Associates the BPMN20 elements.
		/// </summary>
		/// <param name="allElements">All elements.</param>
		void AssociateBpmn20Elements(List<GraphicalElementBase> allElements);
	}
}
