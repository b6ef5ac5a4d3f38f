namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities
{
	using System.Collections.Generic;

	using BusinessEntities.BPMN;
	using BusinessEntities.BPMN20;
	using BusinessEntities.Common;




	/// <summary>
	/// Maps one concrete activity kind. Unlike its sibling mappers this interface is public. The
	/// BPMN 2.0 association uses the shared resources.
	/// </summary>
	public interface IConcreteActivityMapper
	{
		/// <summary>
		/// Associates the BPMN12 elements.
		/// </summary>
		/// <param name="allElements">All elements.</param>
		void AssociateBpmn12Elements(List<GraphicalElement> allElements);

		/// <summary>
		/// Converts to BPMN12 activity.
		/// </summary>
		/// <param name="bpmn20Activity">The BPMN20 activity.</param>
		BusinessEntities.BPMN.Activity ToBpmn12(BusinessEntities.BPMN20.Activity bpmn20Activity);

		/// <summary>
		/// Converts to BPMN20 activity.
		/// </summary>
		/// <param name="bpmn12Activity">The BPMN12 activity.</param>
		BusinessEntities.BPMN20.Activity ToBpmn20(BusinessEntities.BPMN.Activity bpmn12Activity);

		/// <summary>
		/// Associates the BPMN20 elements.
		/// </summary>
		/// <param name="allElements">All elements.</param>
		void AssociateBpmn20Elements(List<GraphicalElementBase> allElements, ElementCollection<Resource> resources);
	}
}
