namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;
	using BusinessEntities.Common;


	/// <summary>
	/// Converts flow element collections. Going to BPMN 2.0 it accepts only BPMN 1.2 flow objects.
	/// </summary>
	internal interface IFlowElementsMapper
	{
		/// <summary>
		/// Convert an BPMN20 object to BPMN12 object.
		/// </summary>
		/// <param name="bpmn20Object">the BPMN20 graphical elements</param>
		/// <returns>The equivalent BPMN12 object.</returns>
		List<GraphicalElement> ToBpmn12(ElementCollection<FlowElement> bpmn20Object);

		/// <summary>
		/// Convert an BPMN12 object to BPMN20 object
		/// </summary>
		/// <param name="bpmn12Object">the BPMN12 object</param>
		/// <returns>The equivalent BPMN20 object.</returns>
		ElementCollection<FlowElement> ToBpmn20(List<FlowObject> bpmn12Object);
	}
}
