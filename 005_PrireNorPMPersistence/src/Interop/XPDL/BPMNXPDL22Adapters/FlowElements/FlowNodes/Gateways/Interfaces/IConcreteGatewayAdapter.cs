namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Gateways.Interfaces
{
	using BusinessEntities.BPMN20;
	using BusinessEntities.XPDL22;
	using Route = PrireNor.PM.BusinessEntities.XPDL.Route;

	/// <summary>
	/// Interface defines the methods used to convert the concrete gateway objects 
	/// between XPDL and merge BPMN classes
	/// </summary>
	internal interface IConcreteGatewayAdapter
	{
		#region Public methods
		/// <summary>
		/// Writes the BPMN gateway's concrete properties onto the given XPDL route.
		/// </summary>
		void PersistConcreteGatewayItem(Gateway bpmnGateway, Route xpdlRoute);

		/// <summary>
		/// Builds the concrete BPMN gateway that an XPDL route describes.
		/// </summary>
		Gateway LoadConcreteGateway(Route xpdlRoute);
		#endregion
	}
}
