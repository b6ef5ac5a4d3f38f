namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;



	/// <summary>
	/// Converts milestones, using the owning pool or participant as the context for the converted
	/// items.
	/// </summary>
	internal interface IMilestonesMapper
	{
		/// <summary>
		/// To the BPMN12.
		/// </summary>
		/// <param name="bpmn20Object">The BPMN20 object.</param>
		List<BusinessEntities.BPMN.Milestone> ToBpmn12(List<BusinessEntities.BPMN20.Milestone> bpmn20Object, Pool otherObject);

		/// <summary>
		/// To the BPMN20.
		/// </summary>
		/// <param name="bpmn12Object">The BPMN12 object.</param>
		List<BusinessEntities.BPMN20.Milestone> ToBpmn20(List<BusinessEntities.BPMN.Milestone> bpmn12Object, BusinessEntities.BPMN20.Participant otherObject);

	}
}
