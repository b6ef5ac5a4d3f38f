namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;
	using BusinessEntities.Common;
	using Lane = PrireNor.PM.BusinessEntities.BPMN.Lane;


	/// <summary>
	/// Converts lanes. The BPMN 2.0 side holds them in lane sets, and the owning pool or
	/// participant is passed as the context for the result.
	/// </summary>
	internal interface ILanesMapper
	{
		/// <summary>
		/// To the BPMN12.
		/// </summary>
		/// <param name="bpmn20Object">The BPMN20 object.</param>
		List<Lane> ToBpmn12(ElementCollection<LaneSet> bpmn20Object, Pool otherObject);

		/// <summary>
		/// To the BPMN20.
		/// </summary>
		/// <param name="bpmn12Object">The BPMN12 object.</param>
		ElementCollection<LaneSet> ToBpmn20(List<Lane> bpmn12Object, BusinessEntities.BPMN20.Participant otherObject);
	}
}
