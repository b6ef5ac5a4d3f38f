namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;
	using BusinessEntities.Common;



	/// <summary>
	/// Converts BPMN 2.0 participants into BPMN 1.2 pools and back. The enclosing diagram or
	/// collaboration is passed in as the context.
	/// </summary>
	internal interface IParticipantsMapper
	{
		/// <summary>
		/// To the BPMN12.
		/// </summary>
		/// <param name="bpmn20Object">The BPMN20 object.</param>
		List<Pool> ToBpmn12(ElementCollection<BusinessEntities.BPMN20.Participant> bpmn20Object, BusinessProcessDiagram otherObject);

		/// <summary>
		/// To the BPMN20.
		/// </summary>
		/// <param name="bpmn12Object">The BPMN12 object.</param>
		/// <param name="otherObject">The other object.</param>
		/// <returns>Collection of BPMN20 Participant objects</returns>
		ElementCollection<BusinessEntities.BPMN20.Participant> ToBpmn20(List<Pool> bpmn12Object, Collaboration otherObject);
	}
}
