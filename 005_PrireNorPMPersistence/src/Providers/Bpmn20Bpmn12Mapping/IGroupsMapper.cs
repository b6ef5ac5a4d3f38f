namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;
	using BusinessEntities.Common;
	using Group = PrireNor.PM.BusinessEntities.BPMN.Group;



	/// <summary>
	/// Converts groups between BPMN 1.2 Group objects and BPMN 2.0 artifacts.
	/// </summary>
	internal interface IGroupsMapper
	{


		/// <summary>
		/// To the BPMN12.
		/// </summary>
		/// <param name="bpmn20Object">The BPMN20 object.</param>
		List<Group> ToBpmn12(ElementCollection<BusinessEntities.BPMN20.Artifact> bpmn20Object);

		/// <summary>
		/// To the BPMN20.
		/// </summary>
		/// <param name="bpmn12Object">The BPMN12 object.</param>
		ElementCollection<BusinessEntities.BPMN20.Artifact> ToBpmn20(List<Group> bpmn12Object);
	}
}
