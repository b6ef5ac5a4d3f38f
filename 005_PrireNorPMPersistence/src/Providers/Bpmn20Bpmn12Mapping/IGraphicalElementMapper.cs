namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;
	using BusinessEntities.Common;

	/// <summary>
	/// Top-level mapper for single graphical elements. Each Associate method takes the complete
	/// element list of its notation, so it is meant to run after every element has been converted.
	/// </summary>
	internal interface IGraphicalElementMapper
	{
		/// <summary>
		/// Convert an BPMN20 object to BPMN12 object.
		/// </summary>
		/// <param name="bpmn20Object">the BPMN20 object</param>
		/// <returns>The equivalent BPMN12 object.</returns>
		GraphicalElement ToBpmn12(GraphicalElementBase bpmn20Object);

		/// <summary>
		/// Convert an BPMN12 object to BPMN20 object
		/// </summary>
		/// <param name="bpmn12Object">the BPMN12 object</param>
		/// <returns>The equivalent BPMN20 object.</returns>
		GraphicalElementBase ToBpmn20(GraphicalElement bpmn12Object);

		/// <summary>
		/// Associates the BPMN12 elements.
		/// </summary>
		/// <param name="allBpmn12Elements">All BPMN12 elements.</param>
		void AssociateBpmn12Elements(List<GraphicalElement> allBpmn12Elements);

		/// <summary>
		/// Associates the BPMN20 elements.
		/// </summary>
		/// <param name="allBpmn20Elements">All BPMN20 elements.</param>
		void AssociateBpmn20Elements(List<GraphicalElementBase> allBpmn20Elements, ElementCollection<Resource> otherBpmn20Elements);
	}
}
