namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.Artifacts
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;
	using BusinessEntities.Common;

	/// <summary>
	/// Converts artifact collections. ToBpmn12 returns general graphical elements, while ToBpmn20
	/// accepts only BPMN 1.2 artifacts.
	/// </summary>
	internal interface IArtifactsMapper
	{

		/// <summary>
		/// Converts to BPMN12.
		/// </summary>
		/// <param name="bpmn20Object">The BPMN20 object.</param>
		List<GraphicalElement> ToBpmn12(ElementCollection<BusinessEntities.BPMN20.Artifact> bpmn20Object);


		/// <summary>
		/// Converts to BPMN20.
		/// </summary>
		/// <param name="bpmn12Object">The BPMN12 object.</param>
		ElementCollection<BusinessEntities.BPMN20.Artifact> ToBpmn20(List<BusinessEntities.BPMN.Artifact> bpmn12Object);
	}

}
