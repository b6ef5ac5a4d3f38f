namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;
	using BusinessEntities.Common;


	/// <summary>
	/// Defines the methods for converting a BPMN12 Process object to a BPMN20 Process object and
	/// a BPMN20 Process object to a BPMN12 Process object
	/// </summary>
	internal interface IProcessMapper
	{
		/// <summary>
		/// Convert an BPMN20 object to BPMN12 object.
		/// </summary>
		/// <param name="bpmn20Object">the BPMN20 object</param>
		/// <returns>The equivalent BPMN12 object.</returns>
		BusinessEntities.BPMN.Process ToBpmn12(BusinessEntities.BPMN20.Process bpmn20Object);

		/// <summary>
		/// Convert an BPMN12 object to BPMN20 object
		/// </summary>
		/// <param name="bpmn12Object">the BPMN12 object</param>
		/// <returns>The equivalent BPMN20 object.</returns>
		BusinessEntities.BPMN20.Process ToBpmn20(BusinessEntities.BPMN.Process bpmn12Object);

		/// <summary>
		/// Associates the BPMN20 elements.
		/// </summary>
		/// <param name="bpmn20Element">The BPMN20 process.</param>
		/// <param name="otherBpmn20Elements">Other BPMN20 elements.</param>
		void AssociateBpmn20Elements(BusinessEntities.BPMN20.Process bpmn20Element, ElementCollection<Resource> otherBpmn20Elements);
	}
}
