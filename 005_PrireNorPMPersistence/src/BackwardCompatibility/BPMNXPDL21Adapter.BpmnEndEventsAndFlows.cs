/*
 * Converts XPDL end events, embedded sub-processes, transitions, message flows and associations
 * into the BPMN objects of a business process diagram. processEmbeddedSubProcess builds a
 * sub-process from the matching activity set: its activities go through processElement first, then
 * its transitions through processSequenceFlow. processSequenceFlows gathers the process of every
 * pool and sends each workflow process's transitions to processSequenceFlow. processSequenceFlow
 * resolves a flow's source and target, sets its condition, links it to a gateway gate and adds it
 * to its container. Message flows and associations look up their endpoints in the diagram, so the
 * elements they connect must be created before these methods run.
 */
using System;
using System.Collections.Generic;

using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.XPDL;
using Transition = PrireNor.PM.BusinessEntities.XPDL.Transition;
using ProcessType = PrireNor.PM.BusinessEntities.XPDL.ProcessType;
using Implementation = PrireNor.PM.BusinessEntities.BPMN.Implementation;
using ActivitySet = PrireNor.PM.BusinessEntities.XPDL.ActivitySet;
using AdHocOrdering = PrireNor.PM.BusinessEntities.BPMN20.AdHocOrdering;
using ResultError = PrireNor.PM.BusinessEntities.XPDL22.ResultError;

namespace PrireNor.PM.Persistence.BackwardCompatibility
{
	/// <summary>
	/// Adapts the xpdl definiction to a BPMN definition
	/// </summary>
	public partial class BPMNXPDL21Adapter
	{
		/// <summary>
		/// Process an end event to create a bpmn ending event
		/// </summary>
		/// <param name="eventActivity"> The event activity</param>
		/// <returns>The event activity</returns>
		private FlowObject processEndEvent(BusinessEntities.XPDL22.Event eventActivity)
		{
			// The event's Item is cast with as, and the switch on its Result decides which BPMN
			// event details are added.
			PrireNor.PM.BusinessEntities.XPDL22.EndEvent endEvent = eventActivity.Item as PrireNor.PM.BusinessEntities.XPDL22.EndEvent;

			// The BPMN end event starts with an empty Result list. Each case adds zero or more
			// details, and the default case returns the event with none.
			BusinessEntities.BPMN.EndEvent endEventActivity = new BusinessEntities.BPMN.EndEvent();
			switch (endEvent.Result)
			{
				// A message result maps its XPDL implementation through GetEndImplementation and
				// is marked IsThrow, because an end event emits rather than catches.
				case EndEventResult.Message:
					BusinessEntities.BPMN.MessageEventDetail messageEventDetail = new BusinessEntities.BPMN.MessageEventDetail();
					messageEventDetail.Implementation = this.GetEndImplementation(endEvent.Implementation);
					messageEventDetail.IsThrow = true;
					endEventActivity.Result.Add(messageEventDetail);
					break;
				case EndEventResult.Compensation:
					// A compensation detail is added only when ApplicationType is Console. In any
					// other mode the end event carries no result detail.
					if (this.ApplicationType == BusinessEntities.ApplicationType.Console)
					{
						BusinessEntities.BPMN.CompensateEventDetail compensateEvent = new BusinessEntities.BPMN.CompensateEventDetail();
						endEventActivity.Result.Add(compensateEvent);
					}
					break;
				case EndEventResult.Error:
					{
						BusinessEntities.BPMN.ErrorEventDetail errorEvent = new BusinessEntities.BPMN.ErrorEventDetail();
						// The error code is copied only when Item is set. Without it the error
						// detail keeps its default code.
						if (endEvent.Item != null)
						{
							errorEvent.ErrorCode = (endEvent.Item as ResultError).ErrorCode;
						}
						endEventActivity.Result.Add(errorEvent);
					}
					break;
				case EndEventResult.Cancel:
					{
						BusinessEntities.BPMN.CancelEventDetail cancelEvent = new BusinessEntities.BPMN.CancelEventDetail();
						endEventActivity.Result.Add(cancelEvent);
					}
					break;
				case EndEventResult.Signal:
					{
						BusinessEntities.BPMN.SignalEventDetail signalEvent = new BusinessEntities.BPMN.SignalEventDetail();
						// The signal name is copied into a new Signal reference only when Item is
						// a TriggerResultSignal. Otherwise SignalRef is left as the new detail
						// sets it.
						BusinessEntities.XPDL.TriggerResultSignal signal = endEvent.Item as BusinessEntities.XPDL.TriggerResultSignal;
						signalEvent.IsThrow = true;
						if (signal != null)
						{
							signalEvent.SignalRef = new BusinessEntities.BPMN.Signal();
							signalEvent.SignalRef.Name = signal.Name;
						}
						endEventActivity.Result.Add(signalEvent);
					}
					break;
				case EndEventResult.Terminate:
					{
						BusinessEntities.BPMN.TerminateEventDetail terminateEvent = new BusinessEntities.BPMN.TerminateEventDetail();
						endEventActivity.Result.Add(terminateEvent);
					}
					break;
				case EndEventResult.Multiple:
					// A Multiple result is expanded only in Console mode. Each part present on the
					// ResultMultiple adds its own detail, so one end event can carry several
					// results; a message plus an error, for example, gives two entries.
					if (this.ApplicationType == BusinessEntities.ApplicationType.Console)
					{
						BusinessEntities.XPDL.ResultMultiple resultMultiple = endEvent.Item as BusinessEntities.XPDL.ResultMultiple;
						if (resultMultiple != null)
						{
							// Unlike the single Message case, this message detail gets no
							// implementation mapping.
							if (resultMultiple.TriggerResultMessage != null)
							{
								BusinessEntities.BPMN.MessageEventDetail resultMessageDetail = new BusinessEntities.BPMN.MessageEventDetail();
								resultMessageDetail.IsThrow = true;
								endEventActivity.Result.Add(resultMessageDetail);
							}
							if (resultMultiple.ResultError != null)
							{
								BusinessEntities.BPMN.ErrorEventDetail errorEvent = new BusinessEntities.BPMN.ErrorEventDetail();
								errorEvent.ErrorCode = resultMultiple.ResultError.ErrorCode;
								endEventActivity.Result.Add(errorEvent);
							}
							// TriggerResultCompensation and ResultCompensation are treated as
							// alternatives, so at most one compensate detail is added.
							if (resultMultiple.TriggerResultCompensation != null)
							{
								BusinessEntities.BPMN.CompensateEventDetail compensateEvent = new BusinessEntities.BPMN.CompensateEventDetail();
								endEventActivity.Result.Add(compensateEvent);
							}
							else if (resultMultiple.ResultCompensation != null)
							{
								BusinessEntities.BPMN.CompensateEventDetail compensateEvent = new BusinessEntities.BPMN.CompensateEventDetail();
								endEventActivity.Result.Add(compensateEvent);
							}
							// The signal detail takes its name from TriggerResultSignal. When that
							// is absent it falls back to TriggerResultLink and uses the link's
							// ProcessRef as the signal name.
							if (resultMultiple.TriggerResultSignal != null)
							{
								BusinessEntities.BPMN.SignalEventDetail signalEvent = new BusinessEntities.BPMN.SignalEventDetail();
								signalEvent.IsThrow = true;
								signalEvent.SignalRef.Name = resultMultiple.TriggerResultSignal.Name;
								endEventActivity.Result.Add(signalEvent);
							}
							else if (resultMultiple.TriggerResultLink != null)
							{
								BusinessEntities.BPMN.SignalEventDetail signalEvent = new BusinessEntities.BPMN.SignalEventDetail();
								signalEvent.IsThrow = true;
								signalEvent.SignalRef.Name = resultMultiple.TriggerResultLink.ProcessRef;
								endEventActivity.Result.Add(signalEvent);
							}
						}
					}
					break;
				default:
					break;
			}

			// The concrete EndEvent is returned as a FlowObject for the caller to place.
			return endEventActivity;
		}
		/// <summary>
		/// Process the XPDL process and transform the activities of this into BPMN flow objects
		/// </summary>
		/// <param name="diagramId">The target diagram id</param>
		/// <param name="activity">The XPDL activity</param>
		/// <param name="processType">The xpdl process reference</param>
		/// <returns>The new sub process</returns>
		private FlowObject processEmbeddedSubProcess(Guid diagramId, BusinessEntities.XPDL.Activity activity, ProcessType processType)
		{
			// The activity's ActivityItem is read as a BlockActivity, and its ActivitySetId
			// selects which activity set fills this sub-process.
			BusinessEntities.BPMN.EmbeddedSubProcess subProcess = new BusinessEntities.BPMN.EmbeddedSubProcess();
			BlockActivity block = activity.ActivityItem as BlockActivity;

			// This list holds only the sub-process, so transitions inside the set resolve their
			// endpoints among the sub-process's own elements.
			List<PrireNor.PM.BusinessEntities.Common.IGraphicalElementContainer<GraphicalElement>> containers = new List<PrireNor.PM.BusinessEntities.Common.IGraphicalElementContainer<GraphicalElement>>();
			containers.Add(subProcess);

			// When the process has no activity sets, the sub-process is returned empty with its
			// default ad hoc settings.
			if (processType.ActivitySets != null && processType.ActivitySets.ActivitySet != null)
			{
				for (int i = 0; i < processType.ActivitySets.ActivitySet.Length; i++)
				{
					ActivitySet set = processType.ActivitySets.ActivitySet[i];
					// Every set whose Id matches is applied. A duplicated id would overwrite the
					// settings and append the activities and flows again.
					if (set.Id == block.ActivitySetId)
					{
						subProcess.AdHoc = set.AdHoc;
						// Any ordering other than Prallel maps to Sequential.
						subProcess.AdHocOrdering = set.AdHocOrdering == ActivitySetAdHocOrdering.Prallel ? AdHocOrdering.Parallel : AdHocOrdering.Sequential;
						// A new Expression wraps the completion condition string even when that
						// string is null.
						subProcess.AdHocCompletionConditon = new Expression();
						subProcess.AdHocCompletionConditon.ExpressionBody = set.AdHocCompletionCondition;
						subProcess.IsATransaction = activity.IsATransaction;
						// Activities are processed first; processElement adds them into
						// subProcess. processSequenceFlow can only find sources and targets that
						// already exist in the container.
						if (set.Activities != null && set.Activities.Activity != null)
						{
							for (int j = 0; j < set.Activities.Activity.Length; j++)
							{
								this.processElement(diagramId, subProcess, processType, set.Activities.Activity[j]);
							}
						}
						if (set.Transitions != null && set.Transitions.Transition != null)
						{ //Once al the activities were processed  now is time to create the sequence flows
							for (int j = 0; j < set.Transitions.Transition.Length; j++)
							{
								this.processSequenceFlow(diagramId, subProcess, containers, set.Transitions.Transition[j]);
							}
						}
					}
				}
			}
			return subProcess;
		}
		/// <summary>
		/// Gets the start implementation
		/// </summary>
		/// <param name="implementation">XPDL Implementation</param>
		/// <returns>BPMN implementation</returns>
		private Implementation GetStartImplementation(StartEventImplementation implementation)
		{
			// Maps the XPDL start implementation onto the BPMN enum by name. Any value outside the
			// three listed ones falls back to Unspecified.
			switch (implementation)
			{
				case StartEventImplementation.Other:
					return Implementation.Other;
				case StartEventImplementation.Unspecified:
					return Implementation.Unspecified;
				case StartEventImplementation.WebService:
					return Implementation.WebService;
				default:
					return Implementation.Unspecified;
			}
		}
		/// <summary>
		/// Gets the intermediate implementation
		/// </summary>
		/// <param name="implementation">XPDL Implementation</param>
		/// <returns>BPMN implementation</returns>
		private Implementation GetIntermediateImplementation(IntermediateEventImplementation implementation)
		{
			// Same mapping as for start events, here for intermediate events; unknown values
			// become Unspecified.
			switch (implementation)
			{
				case IntermediateEventImplementation.Other:
					return Implementation.Other;
				case IntermediateEventImplementation.Unspecified:
					return Implementation.Unspecified;
				case IntermediateEventImplementation.WebService:
					return Implementation.WebService;
				default:
					return Implementation.Unspecified;
			}
		}
		/// <summary>
		/// Gets the end implementation
		/// </summary>
		/// <param name="implementation">XPDL Implementation</param>
		/// <returns>BPMN implementation</returns>
		private Implementation GetEndImplementation(EndEventImplementation implementation)
		{
			// Same mapping for end events. processEndEvent uses it for message results.
			switch (implementation)
			{
				case EndEventImplementation.Other:
					return Implementation.Other;
				case EndEventImplementation.Unspecified:
					return Implementation.Unspecified;
				case EndEventImplementation.WebService:
					return Implementation.WebService;
				default:
					return Implementation.Unspecified;
			}
		}
		/// <summary>
		/// Process the xpdl process
		/// </summary>
		/// <param name="diagram">The target diagram</param>
		/// <param name="packageType">The xpdl process</param>
		private void processSequenceFlows(BusinessProcessDiagram diagram, PackageType packageType)
		{
			// Collects the process of every pool, so a transition's source can be found in any
			// process of the diagram.
			List<PrireNor.PM.BusinessEntities.Common.IGraphicalElementContainer<GraphicalElement>> allContainers = new List<PrireNor.PM.BusinessEntities.Common.IGraphicalElementContainer<GraphicalElement>>();

			foreach (BusinessEntities.BPMN.Pool p in diagram.Pools)
			{
				allContainers.Add(p.ProcessRef);
			}

			// When the XPDL package declares no pools, all flows are routed to the diagram's main
			// pool.
			if (packageType.Pools.Pool == null)
			{
				BusinessEntities.BPMN.Pool mainPool = diagram.GetMainPool();
				processPoolSequenceFlows(diagram, packageType, allContainers, mainPool);
			}
			else
			{
				for (int i = 0; i < packageType.Pools.Pool.Length; i++)
				{
					// Each XPDL pool is matched to its BPMN pool through the id converted by
					// getId. A pool that is not found comes back null and is skipped by
					// processPoolSequenceFlows.
					BusinessEntities.BPMN.Pool bpmnPool = diagram.GetPool(getId(packageType.Pools.Pool[i].Id));
					processPoolSequenceFlows(diagram, packageType, allContainers, bpmnPool);
				}
			}

		}

		/// <summary>
		/// For one pool, scans every workflow process and adds sequence flows only for the process
		/// whose converted id equals the pool's ProcessRef id. A null pool does nothing.
		/// </summary>
		private void processPoolSequenceFlows(BusinessProcessDiagram diagram, PackageType packageType, List<PrireNor.PM.BusinessEntities.Common.IGraphicalElementContainer<GraphicalElement>> allContainers, BusinessEntities.BPMN.Pool bpmnPool)
		{
			if (bpmnPool != null)
			{
				//Process sequence flows
				for (int i = 0; i < packageType.WorkflowProcesses.WorkflowProcess.Length; i++)
				{
					//Search for the right pool
					Guid thisProcessId = getId(packageType.WorkflowProcesses.WorkflowProcess[i].Id);
					// The Guids are compared through their string forms, which gives the same
					// result as comparing their values.
					if (thisProcessId.ToString() == bpmnPool.ProcessRef.Id.ToString())
					{
						if (packageType.WorkflowProcesses.WorkflowProcess[i].Transitions != null && packageType.WorkflowProcesses.WorkflowProcess[i].Transitions.Transition != null)
						{
							for (int j = 0; j < packageType.WorkflowProcesses.WorkflowProcess[i].Transitions.Transition.Length; j++)
							{
								this.processSequenceFlow(diagram.Id, bpmnPool.ProcessRef, allContainers, packageType.WorkflowProcesses.WorkflowProcess[i].Transitions.Transition[j]);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Process a sequence flow
		/// </summary>
		/// <param name="container">The target container</param>
		/// <param name="transition">The XPDL transition with the information about flow</param>
		private void processSequenceFlow(Guid diagramId, PrireNor.PM.BusinessEntities.Common.IGraphicalElementContainer<BusinessEntities.BPMN.GraphicalElement> container, List<PrireNor.PM.BusinessEntities.Common.IGraphicalElementContainer<GraphicalElement>> allContainers, Transition transition)
		{
			// Builds one BPMN sequence flow from an XPDL transition and adds it to container,
			// resolving endpoints, condition, gateway gate and extended attributes on the way.
			BusinessEntities.BPMN.SequenceFlow sequenceFlow = new BusinessEntities.BPMN.SequenceFlow();

			sequenceFlow.Name = transition.Name;
			// The id goes through getId so that later lookups by transition id find this flow.
			sequenceFlow.Id = getId(transition.Id);

			if (transition.Description != null)
			{
				sequenceFlow.Documentation = transition.Description.Value;
			}
			if (transition.From != null)
			{
				// The source is searched in every container in list order, and the first match
				// wins. With no match, SourceRef stays unset.
				foreach (PrireNor.PM.BusinessEntities.Common.IGraphicalElementContainer<GraphicalElement> searchIn in allContainers)
				{
					GraphicalElement fromElement = searchIn.GetGraphicalElement(getId(transition.From));

					if (fromElement != null)
					{
						sequenceFlow.SourceRef = fromElement;
						break;
					}
				}
			}
			// The target is looked up in container, the container the flow is added to, so a
			// target held only in another process gets no TargetRef.
			if (transition.To != null)
			{
				foreach (PrireNor.PM.BusinessEntities.Common.IGraphicalElementContainer<GraphicalElement> searchIn in allContainers)
				{
					GraphicalElement toElement = container.GetGraphicalElement(getId(transition.To));

					if (toElement != null)
					{
						sequenceFlow.TargetRef = toElement;
						break;
					}
				}
			}

			// Graphics come from the transition's ConnectorGraphicsInfos.
			this.setConnectingObjectGraphicInfo(sequenceFlow, transition.ConnectorGraphicsInfos);

			// The transition's Quantity is written onto the source activity. When an activity has
			// several outgoing transitions, each one overwrites this value and the last one
			// processed wins.
			if (sequenceFlow.SourceRef is BusinessEntities.BPMN.Activity)
			{
				(sequenceFlow.SourceRef as BusinessEntities.BPMN.Activity).CompletionQuantity = transition.Quantity;
			}

			// The condition is mapped only when its type is specified. CONDITION becomes an
			// expression built by createBpmnExpression, OTHERWISE becomes Default, and other types
			// leave ConditionType unchanged.
			if (transition.Condition != null && transition.Condition.TypeSpecified)
			{
				switch (transition.Condition.Type)
				{
					case BusinessEntities.XPDL.ConditionType.CONDITION:

						sequenceFlow.ConditionType = BusinessEntities.BPMN.ConditionType.Expression;
						sequenceFlow.ConditionExpression = this.createBpmnExpression(transition.Condition.Item);
						break;
					case BusinessEntities.XPDL.ConditionType.OTHERWISE:
						//For the moment this is setup directly in the connected gateway object
						sequenceFlow.ConditionType = BusinessEntities.BPMN.ConditionType.Default;
						break;
				}
			}

			// This must come after the condition switch, because the default check below reads
			// ConditionType. Each flow leaving a gateway gets its own Gate, so a gateway with
			// three outgoing transitions ends up with three gates.
			if (sequenceFlow.SourceRef is Gateway)
			{
				Gateway gateway = (Gateway)sequenceFlow.SourceRef;
				BusinessEntities.BPMN.Gate gate = new BusinessEntities.BPMN.Gate();

				gate.OutgoingSequenceFlowRef = sequenceFlow;
				gateway.Gates.Add(gate);

				// A default flow also becomes the DefaultGate, but only on inclusive or data-based
				// gateways. Other gateway kinds keep the gate without a default.
				if (sequenceFlow.ConditionType == BusinessEntities.BPMN.ConditionType.Default)
				{
					if (gateway is InclusiveGateway)
					{
						(gateway as InclusiveGateway).DefaultGate = gate;
					}
					else if (gateway is DataBasedGateway)
					{
						(gateway as DataBasedGateway).DefaultGate = gate;
					}
				}
			}

			//Loads the diagram extended Attributes
			LoadExtendedAttributes(diagramId, sequenceFlow, transition);

			// The flow is added to its container only after all of its references are resolved.
			container.GraphicalElements.Add(sequenceFlow);
		}

		/// <summary>
		/// Process the message flows defined in the process
		/// </summary>
		/// <param name="diagram">The target diagram</param>
		/// <param name="packageType">The xpdl process reference</param>
		private void processMessageFlows(BusinessEntities.BPMN.BusinessProcessDiagram diagram, PackageType packageType)
		{
			// Each XPDL message flow becomes a BPMN MessageFlow, handled through its
			// ConnectingObject base.
			if (packageType.MessageFlows != null && packageType.MessageFlows.MessageFlow != null)
			{
				for (int i = 0; i < packageType.MessageFlows.MessageFlow.Length; i++)
				{
					PrireNor.PM.BusinessEntities.XPDL.MessageFlow xpdlMsgFlow = packageType.MessageFlows.MessageFlow[i];
					PrireNor.PM.BusinessEntities.BPMN.ConnectingObject bpmnMsgFlow = new BusinessEntities.BPMN.MessageFlow();

					bpmnMsgFlow.Id = getId(xpdlMsgFlow.Id);
					bpmnMsgFlow.Name = xpdlMsgFlow.Name;

					setConnectingObjectGraphicInfo(bpmnMsgFlow, xpdlMsgFlow.ConnectorGraphicsInfos);

					// The flow is placed in the diagram by addElementToContainer before its
					// endpoints are resolved.
					this.addElementToContainer(diagram, bpmnMsgFlow);

					// Source and target are looked up across the whole diagram, so the pools and
					// elements they point to must already exist. A null id leaves that end unset.
					if (xpdlMsgFlow.Source != null)
						bpmnMsgFlow.SourceRef = diagram.GetElement(getId(xpdlMsgFlow.Source));
					if (xpdlMsgFlow.Target != null)
						bpmnMsgFlow.TargetRef = diagram.GetElement(getId(xpdlMsgFlow.Target));

					//Loads the diagram extended Attributes

					LoadExtendedAttributes(diagram.Id, bpmnMsgFlow, xpdlMsgFlow);
				}
			}
		}

		/// <summary>
		/// Converts XPDL associations into BPMN associations. Where each one is placed and how its
		/// endpoints are found depends on whether it names an ActivitySetId.
		/// </summary>
		private void processAssociations(BusinessEntities.BPMN.BusinessProcessDiagram diagram, PackageType packageType)
		{
			if (packageType.Associations != null && packageType.Associations.Association != null)
			{
				for (int i = 0; i < packageType.Associations.Association.Length; i++)
				{
					BusinessEntities.XPDL.Association xpdlAssociation = packageType.Associations.Association[i];
					PrireNor.PM.BusinessEntities.BPMN.Association bpmnAssociation = new BusinessEntities.BPMN.Association();
					bpmnAssociation.Id = getId(xpdlAssociation.Id);
					bpmnAssociation.Name = xpdlAssociation.Name;

					setConnectingObjectGraphicInfo(bpmnAssociation, xpdlAssociation.ConnectorGraphicsInfos);

					LoadExtendedAttributes(diagram.Id, bpmnAssociation, xpdlAssociation);

					// Without an activity set, the association belongs to the diagram level, and
					// its endpoints are resolved across the whole diagram.
					if (xpdlAssociation.ActivitySetId == null)
					{
						this.addElementToContainer(diagram, bpmnAssociation);
						if (xpdlAssociation.Source != null)
							bpmnAssociation.SourceRef = diagram.GetElement(getId(xpdlAssociation.Source));
						if (xpdlAssociation.Target != null)
							bpmnAssociation.TargetRef = diagram.GetElement(getId(xpdlAssociation.Target));
					}
					else
					{
						// The activity set id is used as the id of the embedded sub-process. If no
						// such sub-process is found, the association is added nowhere and its
						// endpoints stay unset.
						EmbeddedSubProcess esp = diagram.GetEmbeddedSubProcess(getId(xpdlAssociation.ActivitySetId));
						if (esp != null)
						{
							esp.GraphicalElements.Add(bpmnAssociation);

							if (xpdlAssociation.Source != null)
								bpmnAssociation.SourceRef = esp.GetGraphicalElement(getId(xpdlAssociation.Source));
							if (xpdlAssociation.Target != null)
								bpmnAssociation.TargetRef = esp.GetGraphicalElement(getId(xpdlAssociation.Target));
						}
					}

					// An attached intermediate event whose trigger is Compensate, associated with
					// an activity, marks that activity IsForCompensation. This relies on both
					// references having been resolved above.
					if (bpmnAssociation.SourceRef is BusinessEntities.BPMN.IntermediateEvent
						&& bpmnAssociation.TargetRef is BusinessEntities.BPMN.Activity)
					{
						BusinessEntities.BPMN.IntermediateEvent intEvent = (BusinessEntities.BPMN.IntermediateEvent)bpmnAssociation.SourceRef;
						if (intEvent.IsAttached && intEvent.Trigger.EventDetailType == EventDetailType.Compensate)
						{
							(bpmnAssociation.TargetRef as BusinessEntities.BPMN.Activity).IsForCompensation = true;
						}
					}
				}
			}
		}
	}
}
