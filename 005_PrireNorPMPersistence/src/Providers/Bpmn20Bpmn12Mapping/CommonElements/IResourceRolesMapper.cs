namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN20;
	using BusinessEntities.Common;






	/// <summary>
	/// Maps element Resource Role
	/// </summary>
	internal interface IResourceRolesMapper
	{
		/// <summary>
		/// Converts a BPMN20 Resource Role List to BPMN12 Performer List.
		/// </summary>
		/// <param name="bpmn20Object">List of Resource Roles</param>
		/// <returns>Performer list</returns>
		List<string> ToBpmn12(ElementCollection<ResourceRole> bpmn20Object);

		/// <summary>
		/// Converts to BPMN20.
		/// </summary>
		/// <param name="bpmn12Object">The BPMN12 object.</param>
		ElementCollection<ResourceRole> ToBpmn20(List<string> bpmn12Object);
	
		/// <summary>
		/// Associates references to the other BPMN20 elements.
		/// </summary>
		/// <param name="bpmn20Elements">BPMN20 elements.</param>
		/// <param name="otherBpmn20Elements">Other BPMN20 elements.</param>
		void AssociateBpmn20Elements(ElementCollection<ResourceRole> bpmn20Elements, ElementCollection<Resource> otherBpmn20Elements);
	}
}
