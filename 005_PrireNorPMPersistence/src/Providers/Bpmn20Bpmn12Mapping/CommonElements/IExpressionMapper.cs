namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements
{
	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;



	/// <summary>
	/// Converts expressions. Besides the generic forms it has typed variants: a BPMN 1.2 time date
	/// expression, and a BPMN 2.0 formal expression.
	/// </summary>
	internal interface IExpressionMapper
	{
		/// <summary>
		/// Converts to BPMN12 generic expression.
		/// </summary>
		/// <param name="bpmn20Object">The BPMN20 object.</param>
		BusinessEntities.BPMN.Expression ToBpmn12(BusinessEntities.BPMN20.Expression bpmn20Object);
	
		/// <summary>
		/// Converts to a BPMN12 time date expression.
		/// </summary>
		/// <param name="bpmn20Object">The BPMN20 object.</param>
		TimeDateExpression ToBpmn12TimeDateExpression(BusinessEntities.BPMN20.Expression bpmn20Object);

		/// <summary>
		/// Converts to generic expression.
		/// </summary>
		/// <param name="bpmn12Object">The BPMN12 object.</param>
		BusinessEntities.BPMN20.Expression ToBpmn20(BusinessEntities.BPMN.Expression bpmn12Object);

		/// <summary>
		/// Converts to a BPMN20 Formal Expression.
		/// </summary>
		/// <param name="bpmn12Object">The BPMN12 object.</param>
		FormalExpression ToBpmn20FormalExpression(BusinessEntities.BPMN.Expression bpmn12Object);

	}
}
