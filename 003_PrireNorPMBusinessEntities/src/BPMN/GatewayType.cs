namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Contains the gateway types.
	/// </summary>
	public enum GatewayType
	{
		/// <summary>
		/// Exclusive gateway.
		/// </summary>
		Exclusive,
		/// <summary>
		/// Inclusive gateway.
		/// </summary>
		Inclusive,
		/// <summary>
		/// Complex gateway.
		/// </summary>
		Complex,
		/// <summary>
		/// Parallel gateway.
		/// </summary>
		Parallel,
		ComplexGateway,
		Data,
		ExclusiveGateway,
		InclusiveGateway,
		ParallelGateway,
	}
}
