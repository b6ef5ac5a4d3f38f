namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements
{
	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;

	/// <summary>
	/// Maps a BPMN 2.0 Resource to a BPMN 1.2 Participant and back.
	/// </summary>
	internal interface IResourceRoleMapper
	{
		/// <summary>
		/// Converts to a BPMN12 Participant object
		/// </summary>
		/// <param name="bpmn20Object">the BPMN20 object</param>
		BusinessEntities.BPMN.Participant ToBpmn12(Resource bpmn20Object);

		/// <summary>
		/// Converts to a BPMN20 Resource object.
		/// </summary>
		/// <param name="bpmn12Object">the BPMN12 object</param>
		Resource ToBpmn20(BusinessEntities.BPMN.Participant bpmn12Object);
	}
}
