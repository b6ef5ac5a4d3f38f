namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;
	using BusinessEntities.Common;


	/// <summary>
	/// Converts whole collections of graphical elements between the two notations. The 1.2 side is
	/// a plain list and the 2.0 side is an ElementCollection.
	/// </summary>
	internal interface IGraphicalElementsMapper
	{
		/// <summary>
		/// Convert an BPMN20 object to BPMN12 object.
		/// </summary>
		/// <param name="bpmn20Object">the BPMN20 graphical elements</param>
		/// <returns>The equivalent BPMN12 object.</returns>
		List<GraphicalElement> ToBpmn12(ElementCollection<GraphicalElementBase> bpmn20Object);

		/// <summary>
		/// Convert an BPMN12 object to BPMN20 object
		/// </summary>
		/// <param name="bpmn12Object">the BPMN12 object</param>
		/// <returns>The equivalent BPMN20 object.</returns>
		ElementCollection<GraphicalElementBase> ToBpmn20(List<GraphicalElement> bpmn12Object);

	}
}
