namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;
	using BusinessEntities.Common;
	using MessageFlow = PrireNor.PM.BusinessEntities.BPMN20.MessageFlow;



	/// <summary>
	/// Converts message flows between BPMN 2.0 and BPMN 1.2 graphical elements.
	/// </summary>
	internal interface IMessageFlowsMapper
	{


		/// <summary>
		/// To the BPMN12.
		/// </summary>
		/// <param name="bpmn20Object">The BPMN20 object.</param>
		List<GraphicalElement> ToBpmn12(ElementCollection<MessageFlow> bpmn20Object);

		/// <summary>
		/// To the BPMN20.
		/// </summary>
		/// <param name="bpmn12Object">The BPMN12 object.</param>
		ElementCollection<MessageFlow> ToBpmn20(List<GraphicalElement> bpmn12Object);
	}
}
