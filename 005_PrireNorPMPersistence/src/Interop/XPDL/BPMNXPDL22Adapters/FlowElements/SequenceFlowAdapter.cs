/*
 * Maps a BPMN sequence flow to an XPDL Transition and back. PersistConcreteFlowElementProperties
 * builds the transition with its condition, quantity, endpoints, connector graphics and extended
 * attributes, and stores it on the persisted element; AddElementsToProcess then copies the
 * collected transitions into the process. Loading takes two passes. LoadConcreteFlowElements
 * creates sequence flows that hold only their source and target ids as strings. AssociateElements
 * must run afterwards over a list holding both flows and nodes, to link each flow to its endpoint
 * objects.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.Interfaces;
using Condition = PrireNor.PM.BusinessEntities.XPDL22.Condition;
using FlowElement = PrireNor.PM.BusinessEntities.BPMN20.FlowElement;
using FlowNode = PrireNor.PM.BusinessEntities.BPMN20.FlowNode;
using BPMNSequenceFlow = PrireNor.PM.BusinessEntities.BPMN20.SequenceFlow;
using BPMNActivity = PrireNor.PM.BusinessEntities.BPMN20.Activity;
using XPDLTransition = PrireNor.PM.BusinessEntities.XPDL22.Transition;
using XPDLConditionType = PrireNor.PM.BusinessEntities.XPDL.ConditionType;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements
{
	internal class SequenceFlowAdapter : IConcreteFlowElementAdapter
	{
		private readonly ExtendedAttributesAdapter _extendedAttributesAdapter;
		private readonly ConnectingObjectGraphicInfoAdapter _connectingObjectGraphicInfoAdapter;
		private readonly ElementIdAdapter _elementIdAdapter;

		public SequenceFlowAdapter(ExtendedAttributesAdapter extendedAttributesAdapter, 
			ConnectingObjectGraphicInfoAdapter connectingObjectGraphicInfoAdapter, ElementIdAdapter elementIdAdapter)
		{
			_extendedAttributesAdapter = extendedAttributesAdapter;
			_connectingObjectGraphicInfoAdapter = connectingObjectGraphicInfoAdapter;
			_elementIdAdapter = elementIdAdapter;
		}

		#region IConcreteFlowElementAdapter Members
		/// <summary>
		/// bpmnFlowElement must be a BPMN SequenceFlow; the result is stored on
		/// persistedFlowElement rather than returned, and flowElementAdapter is not used here.
		/// </summary>
		public void PersistConcreteFlowElementProperties(FlowElement bpmnFlowElement, 
			XpdlPersistedFlowElement persistedFlowElement, FlowElementAdapter flowElementAdapter)
		{
			var bpmnSequenceFlow = UtilCommon.CastTo<BPMNSequenceFlow>(bpmnFlowElement);

			var xpdlTransition = new XPDLTransition
			{
				Id = bpmnSequenceFlow.Id.ToString(),
				Name = bpmnSequenceFlow.DisplayName,
				Description = new Description
				{
					Value = bpmnSequenceFlow.Documentation
				}
			};
			// A Condition is always attached; for an ordinary flow only its Type is left
			// unspecified, and a value outside the three cases also leaves an empty Condition.
			xpdlTransition.Condition = new Condition();
			switch (bpmnSequenceFlow.ConditionType)
			{
				case BusinessEntities.BPMN20.ConditionType.None:
					//Ordinary sequence flow
					xpdlTransition.Condition.TypeSpecified = false;
					break;

				case BusinessEntities.BPMN20.ConditionType.Expression:
					xpdlTransition.Condition.Type = XPDLConditionType.CONDITION;
					xpdlTransition.Condition.TypeSpecified = true;
					xpdlTransition.Condition.Expression = new ExpressionType();
					// A missing expression still produces an empty ExpressionType with no text.
					if (bpmnSequenceFlow.ConditionExpression != null)
						xpdlTransition.Condition.Expression.Text = bpmnSequenceFlow.ConditionExpression.Text;
					break;

				case BusinessEntities.BPMN20.ConditionType.Default:
					xpdlTransition.Condition.Type = XPDLConditionType.OTHERWISE;
					xpdlTransition.Condition.TypeSpecified = true;
					break;
			}

			// Quantity is copied only when the source is an Activity; other sources leave it
			// unset.
			if (bpmnSequenceFlow.Source is BPMNActivity)
			{
				xpdlTransition.Quantity = Convert.ToInt32(((BPMNActivity) bpmnSequenceFlow.Source).CompletionQuantity);
			}


			// From and To use Guid.ToString(), the same form that AssociateElements compares
			// against after loading.
			if (bpmnSequenceFlow.Source != null)
			{
				xpdlTransition.From = bpmnSequenceFlow.Source.Id.ToString();
			}
			if (bpmnSequenceFlow.Target != null)
			{
				xpdlTransition.To = bpmnSequenceFlow.Target.Id.ToString();
			}
			// A single connector graphics entry is written for each transition.
			xpdlTransition.ConnectorGraphicsInfos = new ConnectorGraphicsInfos();
			xpdlTransition.ConnectorGraphicsInfos.ConnectorGraphicsInfo.Add(
				_connectingObjectGraphicInfoAdapter.Persist(bpmnSequenceFlow));

			xpdlTransition.ExtendedAttributes = _extendedAttributesAdapter.Persist(bpmnSequenceFlow);

			persistedFlowElement.Transition = xpdlTransition;
		}

		public void AddElementsToProcess(IProcess xpdlProcess, XpdlPersistedFlowElementCollection persistedFlowElements)
		{
			// Returns without touching the process when nothing was collected, so no empty
			// Transitions container is created.
			if (persistedFlowElements == null || persistedFlowElements.Transitions == null || persistedFlowElements.Transitions.Count == 0)
				return;
			
			if (xpdlProcess.Transitions == null)
				xpdlProcess.Transitions = new Transitions();

			xpdlProcess.Transitions.Transition.AddRange(persistedFlowElements.Transitions);
		}

		/// <summary>
		/// Expects xpdlElements.Transitions to be non-null; each entry goes through
		/// LoadConcreteFlowElement, and the input order is kept.
		/// </summary>
		public List<FlowElement> LoadConcreteFlowElements(Guid diagramId, XpdlPersistedFlowElementCollection xpdlElements, FlowElementAdapter flowElementAdapter)
		{
			return xpdlElements.Transitions.ConvertAll(transition => LoadConcreteFlowElement(diagramId, transition));
		}

		public void AssociateElements(List<FlowElement> flowElements)
		{
			// Flows are picked by ElementType and then cast to the sequence flow class in the
			// loop, so every element reporting SequenceFlow must be that class.
			List<FlowElement> sequenceFlows = flowElements.FindAll(
				flowElement => flowElement.ElementType == BusinessEntities.BPMN20.ElementType.SequenceFlow);
			foreach (BPMNSequenceFlow sequenceFlow in sequenceFlows)
			{
				// Refs are matched against Id.ToString() by exact string comparison, so a ref
				// written in another Guid format or letter case finds nothing and leaves that side
				// unlinked.
				FlowElement flowElemSource = 
					flowElements.Find(flowElement => flowElement.Id.ToString() == sequenceFlow.SourceRef);
 
				if (flowElemSource != null)
				{
					var nodeSource = flowElemSource as FlowNode;
					// Only flow nodes take part; if the match is some other kind of element,
					// neither the node's flow list nor Source is set.
					if (nodeSource != null)
					{
						// Each call appends, so running AssociateElements twice over the same list
						// adds the flow to the node twice.
						nodeSource.OutgoingSequenceFlows.Add(sequenceFlow);
						sequenceFlow.Source = flowElemSource;
					}
				}

				FlowElement flowElemTarget =
					flowElements.Find(flowElement => flowElement.Id.ToString() == sequenceFlow.TargetRef);

				if (flowElemTarget != null)
				{
					var nodeTarget = flowElemTarget as FlowNode;

					if (nodeTarget != null)
					{
						nodeTarget.IncomingSequenceFlows.Add(sequenceFlow);
						sequenceFlow.Target = flowElemTarget;
					}
				}
			}
		}
		#endregion

        
		private FlowElement LoadConcreteFlowElement(Guid diagramId, object xpdlElement)
		{
			var bpmnSequenceFlow = new BPMNSequenceFlow();

			var xpdlTransition = UtilCommon.CastTo<XPDLTransition>(xpdlElement);

            // The string id goes through the shared ElementIdAdapter to produce the flow's Id.
            bpmnSequenceFlow.Id = _elementIdAdapter.GetId(xpdlTransition.Id);
            bpmnSequenceFlow.DisplayName = xpdlTransition.Name;
            if (xpdlTransition.Description != null)
            {
                bpmnSequenceFlow.Documentation = xpdlTransition.Description.Value;
            }

            // A missing Condition or an unspecified Type leaves ConditionType as the new flow sets
            // it, which matches how Persist writes None.
            if (xpdlTransition.Condition != null && xpdlTransition.Condition.TypeSpecified)
            {
                switch (xpdlTransition.Condition.Type)
                {
                    case XPDLConditionType.CONDITION:
                        bpmnSequenceFlow.ConditionType = BusinessEntities.BPMN20.ConditionType.Expression;
                        bpmnSequenceFlow.ConditionExpression = new BusinessEntities.BPMN20.Expression();
                        if (xpdlTransition.Condition.Expression != null)
                            bpmnSequenceFlow.ConditionExpression.Text = xpdlTransition.Condition.Expression.Text;
                        break;

                    case XPDLConditionType.OTHERWISE:
                        bpmnSequenceFlow.ConditionType = BusinessEntities.BPMN20.ConditionType.Default;
                        break;
                }
            }

            // Only the raw ids are kept here; AssociateElements fills in the object links later.
            bpmnSequenceFlow.SourceRef = xpdlTransition.From;
            bpmnSequenceFlow.TargetRef = xpdlTransition.To;

            if (xpdlTransition.ConnectorGraphicsInfos != null)
            {
                _connectingObjectGraphicInfoAdapter.Load(bpmnSequenceFlow, xpdlTransition.ConnectorGraphicsInfos);
            }

            // Called even when ExtendedAttributes is null, so that case is left to the adapter.
            _extendedAttributesAdapter.Load(diagramId, bpmnSequenceFlow, xpdlTransition.ExtendedAttributes);
			return bpmnSequenceFlow;
		}
	}
}
