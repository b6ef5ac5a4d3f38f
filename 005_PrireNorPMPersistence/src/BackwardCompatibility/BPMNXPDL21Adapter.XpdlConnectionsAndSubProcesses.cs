/*
 * Converts BPMN diagram objects into XPDL 2.1 entities that are collected in caller-supplied
 * ArrayLists. Connecting objects become transitions, message flows or associations. Sub-processes
 * fill an existing activity with a block activity, a subflow or a reference. Event details become
 * XPDL trigger or result objects, and a BPMN implementation value maps to each event kind's own
 * implementation enum. The lists are shared accumulators, so for embedded sub-processes the order
 * matters: createBlockActivity passes the shared activitySets list to createElements before adding
 * its own set, so any set added during that call comes before the parent's.
 */
using System;
using System.Collections;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.XPDL;
using BPMN = PrireNor.PM.BusinessEntities.BPMN;
using XPDL = PrireNor.PM.BusinessEntities.XPDL;
using Activity = PrireNor.PM.BusinessEntities.XPDL.Activity;
using Association = PrireNor.PM.BusinessEntities.XPDL.Association;
using BlockActivity = PrireNor.PM.BusinessEntities.XPDL.BlockActivity;
using ConditionalEventDetail = PrireNor.PM.BusinessEntities.BPMN.ConditionalEventDetail;
using ConditionType = PrireNor.PM.BusinessEntities.BPMN.ConditionType;
using EndEvent = PrireNor.PM.BusinessEntities.BPMN.EndEvent;
using ErrorEventDetail = PrireNor.PM.BusinessEntities.BPMN.ErrorEventDetail;
using Expression = PrireNor.PM.BusinessEntities.BPMN.Expression;
using ExpressionType = PrireNor.PM.BusinessEntities.XPDL22.ExpressionType;
using Implementation = PrireNor.PM.BusinessEntities.BPMN.Implementation;
using IntermediateEvent = PrireNor.PM.BusinessEntities.BPMN.IntermediateEvent;
using LinkEventDetail = PrireNor.PM.BusinessEntities.BPMN.LinkEventDetail;
using MessageFlow = PrireNor.PM.BusinessEntities.BPMN.MessageFlow;
using SignalEventDetail = PrireNor.PM.BusinessEntities.BPMN.SignalEventDetail;
using StartEvent = PrireNor.PM.BusinessEntities.BPMN.StartEvent;
using SubProcess = PrireNor.PM.BusinessEntities.BPMN.SubProcess;
using TimerEventDetail = PrireNor.PM.BusinessEntities.BPMN.TimerEventDetail;
using Transition = PrireNor.PM.BusinessEntities.XPDL.Transition;
using ActivitySet = PrireNor.PM.BusinessEntities.XPDL.ActivitySet;
using AdHocOrdering = PrireNor.PM.BusinessEntities.BPMN20.AdHocOrdering;
using ConnectorGraphicsInfos = PrireNor.PM.BusinessEntities.XPDL.ConnectorGraphicsInfos;
using NodeGraphicsInfos = PrireNor.PM.BusinessEntities.XPDL.NodeGraphicsInfos;
using ResultError = PrireNor.PM.BusinessEntities.XPDL22.ResultError;
using Transitions = PrireNor.PM.BusinessEntities.XPDL.Transitions;
using TriggerConditional = PrireNor.PM.BusinessEntities.XPDL22.TriggerConditional;
using TriggerResultCompensation = PrireNor.PM.BusinessEntities.XPDL22.TriggerResultCompensation;
using Condition = PrireNor.PM.BusinessEntities.XPDL.Condition;

namespace PrireNor.PM.Persistence.BackwardCompatibility
{
	public partial class BPMNXPDL21Adapter
	{
		/// <summary>
		/// Picks a branch by runtime type and appends exactly one XPDL object to the matching list;
		/// a connecting object of any other type adds nothing. In every branch the XPDL Id is the
		/// BPMN Id as a string, and each end is written only when its reference is non-null, so a
		/// dangling end leaves From/To or Source/Target unset.
		/// </summary>
		private void createConnectingObject(ConnectingObject connectingObject, ArrayList transitions, ArrayList xpdlMessageFlows, ArrayList xpdlAssociations)
		{

			if (connectingObject is SequenceFlow)
			{
				SequenceFlow sequenceFlow = connectingObject as SequenceFlow;
			    // The Condition object is always attached, even for condition types that the
			    // switch below does not handle.
			    var transition = new Transition
			                     	{
			                     		Id = sequenceFlow.Id.ToString(),
			                     		Name = sequenceFlow.Name,
			                     		Description =
			                     			new Description {Value = sequenceFlow.Documentation},
			                     		Condition = new Condition()

			                     	};
			    // Only Expression and Default set TypeSpecified; for any other condition type
			    // TypeSpecified stays false and Type keeps its default, so the Condition carries
			    // no type. Only Expression gets a body, built by createXpdlExpression.
			    switch (sequenceFlow.ConditionType)
				{
					case ConditionType.Expression:
						transition.Condition.Type = XPDL.ConditionType.Expression;
						transition.Condition.TypeSpecified = true;
						transition.Condition.Item = createXpdlExpression(sequenceFlow.ConditionExpression);
						break;
					case ConditionType.Default:
						transition.Condition.Type = XPDL.ConditionType.Default;
						transition.Condition.TypeSpecified = true;
						break;
				}

			    // Quantity is taken from the source's CompletionQuantity only when the source is a
			    // BPMN activity; a gateway or event source, or a null SourceRef, leaves Quantity
			    // at its default.
			    if (connectingObject.SourceRef is BPMN.Activity)
			    {
			        transition.Quantity =((BPMN.Activity)connectingObject.SourceRef).CompletionQuantity;
			    }
				if (sequenceFlow.SourceRef != null)
				{
					transition.From = sequenceFlow.SourceRef.Id.ToString();
				}
				if (sequenceFlow.TargetRef != null)
				{
					transition.To = sequenceFlow.TargetRef.Id.ToString();
				}

			    // A single connector graphics entry is written per flow, taken from the BPMN
			    // connecting object.
			    transition.ConnectorGraphicsInfos = new ConnectorGraphicsInfos
			                                        	{
			                                        		ConnectorGraphicsInfo =	new[]{getConnectingObjectGraphicInfo(sequenceFlow)}
			                                        	};

                transition.ExtendedAttributes = SaveExtendedAttributes(connectingObject);
			
			    transitions.Add(transition);
			}
			else if (connectingObject is MessageFlow)
			{
				// Unlike the sequence-flow branch, this branch copies no documentation into a
				// Description.
				MessageFlow messageFlow = connectingObject as MessageFlow;
				var xpdlMessageFlow = new PrireNor.PM.BusinessEntities.XPDL.MessageFlow
				                      	{
				                      		Id = messageFlow.Id.ToString(),
				                      		Name = messageFlow.Name
				                      	};

				if (messageFlow.SourceRef != null)
				{
					xpdlMessageFlow.Source = messageFlow.SourceRef.Id.ToString();
				}
				if (messageFlow.TargetRef != null)
				{
					xpdlMessageFlow.Target = messageFlow.TargetRef.Id.ToString();
				}

				xpdlMessageFlow.ConnectorGraphicsInfos = new ConnectorGraphicsInfos
				                                         	{
				                                         		ConnectorGraphicsInfo =
				                                         			new[]{getConnectingObjectGraphicInfo(messageFlow)}
				                                         	};
                xpdlMessageFlow.ExtendedAttributes = SaveExtendedAttributes(messageFlow);

				
				xpdlMessageFlows.Add(xpdlMessageFlow);
				
			}
			else if (connectingObject is BPMN.Association)
			{
				// Associations follow the same pattern as message flows. Their ActivitySetId is
				// left empty here, so createBlockActivity can later stamp it with the enclosing
				// set's id.
				BPMN.Association association = connectingObject as BPMN.Association;
				var xpdlAssociation = new XPDL.Association
				                       	{
				                       		Id = association.Id.ToString(),
				                       		Name = association.Name,
				                       	
				                       	};
				if (association.SourceRef != null)
				{
					xpdlAssociation.Source = association.SourceRef.Id.ToString();
				}
				if (association.TargetRef != null)
				{
					xpdlAssociation.Target = association.TargetRef.Id.ToString();
				}
				xpdlAssociation.ConnectorGraphicsInfos = new ConnectorGraphicsInfos
				                                         	{
				                                         		ConnectorGraphicsInfo =
				                                         			new[]{getConnectingObjectGraphicInfo(association)}
				                                         	};
                xpdlAssociation.ExtendedAttributes = SaveExtendedAttributes(association);

				xpdlAssociations.Add(xpdlAssociation);
			}
		}

		/// <summary>
		/// Mutates and returns the same activity instance passed in. Only the ActivityItem depends
		/// on the sub-process kind. A SubProcess that matches none of the three kinds keeps its
		/// existing ActivityItem but still gets the transaction flag and graphics set below.
		/// </summary>
		private Activity createSubProcess(SubProcess element, Activity activity, ArrayList activitySets, ArrayList xpdlMessageFlows, ArrayList xpdlAssociations, ArrayList xpdlArtifacts)
		{
			if (element is EmbeddedSubProcess)
			{
				EmbeddedSubProcess embeddedSubProcess = element as EmbeddedSubProcess;
				// Besides returning the block activity, this call adds a new ActivitySet to
				// activitySets and may add flows, associations and artifacts to the shared lists.
				BlockActivity blockActivity = createBlockActivity(embeddedSubProcess, activitySets, xpdlMessageFlows, xpdlAssociations, xpdlArtifacts);
				activity.ActivityItem = blockActivity;
			}
			else if (element is ReusableSubProcess)
			{
				var implementation = createSubFlowActivity((ReusableSubProcess) element);
				activity.ActivityItem = implementation;
			}
			else if (element is ReferenceSubProcess)
			{
				var implementation = createReferenceActivity((ReferenceSubProcess) element);
				activity.ActivityItem = implementation;
			}

			activity.IsATransaction = element.IsATransaction;
			activity.NodeGraphicsInfos = new NodeGraphicsInfos
			                             	{
			                             		NodeGraphicsInfo = new[]{getElementGraphicsInfo(element)}
			                             	};
			return activity;
		}

		/// <summary>
		/// Builds an XPDL ActivitySet whose Id equals the sub-process Id. The returned
		/// BlockActivity holds only that Id, so the link between them is by Id alone.
		/// </summary>
		private BlockActivity createBlockActivity(EmbeddedSubProcess element, ArrayList activitySets, ArrayList xpdlMessageFlows, ArrayList xpdlAssociations, ArrayList xpdlArtifacts)
		{

			var xpdlActivitySet = new ActivitySet
			                      	{
			                      		Id = element.Id.ToString(),
			                      		Name = element.Name,
			                      		Activities = new Activities(),
			                      		Transitions = new Transitions()
			                      	};

			xpdlActivitySet.AdHoc = element.AdHoc;
			// The completion condition and ordering are written only for ad hoc sets; a non-ad hoc
			// sub-process leaves both at their defaults.
			if (xpdlActivitySet.AdHoc)
			{
				if (element.AdHocCompletionConditon != null)
				{
					xpdlActivitySet.AdHocCompletionCondition = element.AdHocCompletionConditon.ExpressionBody;
				}
				// Any ordering other than Parallel, including unset values, becomes Sequential.
				xpdlActivitySet.AdHocOrdering = (element.AdHocOrdering==AdHocOrdering.Parallel)?ActivitySetAdHocOrdering.Parallel : ActivitySetAdHocOrdering.Sequential;
			}

            // Activities and transitions are gathered locally so that they end up inside this
            // set's arrays and not in the caller's. Associations and artifacts are also gathered
            // locally so they can be stamped with this set's Id before being forwarded. Message
            // flows go straight to the shared list.
            ArrayList xpdlActivities = new ArrayList();
			ArrayList xpdlTransitions = new ArrayList();
			ArrayList localAssociations = new ArrayList();
			ArrayList localArtifacts = new ArrayList();
			createElements(element.GraphicalElements, xpdlActivities, activitySets, xpdlTransitions, xpdlMessageFlows, localAssociations, localArtifacts);
		
            // Groups receive the outer association list directly, so associations added here skip
            // the stamping loop below, while their artifacts go to localArtifacts and are stamped.
            foreach (BPMN.Group group in element.Groups)
            {
                createArtifact(group, xpdlActivities, activitySets, xpdlTransitions, xpdlMessageFlows, xpdlAssociations, localArtifacts);
            }
			// Only entries with an empty ActivitySetId are stamped. An entry that already carries
			// a set id keeps it, so an outer set never overwrites the id of an inner one.
			foreach (Association xpdlAssociation in localAssociations)
			{
				if (String.IsNullOrEmpty( xpdlAssociation.ActivitySetId ))
				{
					xpdlAssociation.ActivitySetId = xpdlActivitySet.Id;
				}
				xpdlAssociations.Add(xpdlAssociation);
			}
			foreach (PrireNor.PM.BusinessEntities.XPDL.Artifact artifact in localArtifacts)
			{
				if (String.IsNullOrEmpty(artifact.ActivitySetId))
				{
					artifact.ActivitySetId = xpdlActivitySet.Id;
				}
				xpdlArtifacts.Add(artifact);
			}

			// ToArray with a type builds a strongly typed array; an entry of another type in these
			// lists would throw InvalidCastException.
			xpdlActivitySet.Activities.Activity = (Activity[]) xpdlActivities.ToArray(typeof (Activity));
			xpdlActivitySet.Transitions.Transition = (Transition[]) xpdlTransitions.ToArray(typeof (Transition));

			// The set is appended only after its children have been processed.
			activitySets.Add(xpdlActivitySet);
			return new BlockActivity {ActivitySetId = xpdlActivitySet.Id};
		}

		/// <summary>
		/// Wraps a Reference in an Implementation. When SubProcessRef is null, the Reference is
		/// still attached but has no ActivityId.
		/// </summary>
		private XPDL.Implementation createReferenceActivity(ReferenceSubProcess element)
		{
			var implementation = new XPDL.Implementation();
			var reference = new Reference();

			if (element.SubProcessRef != null)
			{
				reference.ActivityId = element.SubProcessRef.Id.ToString();
			}
			implementation.Item = reference;

		    return implementation;
		}

		/// <summary>
		/// The diagram's Id goes to PackageRef and the process's Id goes to the SubFlow Id. Either
		/// may be left unset when its reference is null.
		/// </summary>
		private XPDL.Implementation createSubFlowActivity(ReusableSubProcess element)
		{
			var implementation = new XPDL.Implementation();

			var subFlow = new SubFlow();
			implementation.Item = subFlow;

			if (element.DiagramRef != null)
			{
                subFlow.PackageRef = element.DiagramRef.Id.ToString();
			}

			if (element.ProcessRef != null)
			{
				subFlow.Id = element.ProcessRef.Id.ToString();
			}
			return implementation;
		}

		/// <summary>
		/// Returns a type-specific XPDL trigger or result object chosen by EventDetailType, or null
		/// for any unhandled type. Each case casts to the matching detail class, so a detail whose
		/// EventDetailType does not match its class throws InvalidCastException.
		/// </summary>
		private object getTrigger(EventDetail eventDetail)
		{
			switch(eventDetail.EventDetailType)
			{
				case EventDetailType.Message:
					var triggerMessage =new TriggerResultMessage();

					if(((MessageEventDetail) eventDetail).IsThrow)
					    triggerMessage.CatchThrow = TriggerResultMessageCatchThrow.Throw;
				    else
						triggerMessage.CatchThrow = TriggerResultMessageCatchThrow.Catch;
				    
					return triggerMessage;

				case EventDetailType.Timer:
					var triggerTimer = new TriggerTimer();
				    
					// TimeCycle and TimeDate are cast to Expression, and only their ExpressionBody
					// text is kept.
					if(((TimerEventDetail) eventDetail).TimeCycle != null)
					    triggerTimer.TimeCycle = ((Expression) ((TimerEventDetail) eventDetail).TimeCycle).ExpressionBody;
				    
					if(((TimerEventDetail) eventDetail).TimeDate != null)
					    triggerTimer.TimeDate = ((Expression) ((TimerEventDetail) eventDetail).TimeDate).ExpressionBody;
				    
				    return triggerTimer;
				case EventDetailType.Conditional:
					var conditionalEventDetail = (ConditionalEventDetail) eventDetail;
					var triggerConditional = new TriggerConditional();
					// Without a ConditionRef the trigger is returned empty. With one, its
					// expression body becomes a single-element Text array.
					if(conditionalEventDetail.ConditionRef != null)
					{
						triggerConditional.ConditionName = conditionalEventDetail.ConditionRef.Name;
						if(conditionalEventDetail.ConditionRef.ConditionExpression != null)
						{
							triggerConditional.Expression = new ExpressionType
							                                	{
							                                		Text = new[]
							                                		       	{conditionalEventDetail.ConditionRef.ConditionExpression.ExpressionBody}
							                                	};
						}
					}

					return triggerConditional;
				case EventDetailType.Link:
					var linkEventDetail = (LinkEventDetail) eventDetail;
					var triggerResultLink = new TriggerResultLink();
					var name = ((LinkEventDetail) eventDetail).Name;
					// An empty link name is normalized to null. For example, "" becomes null,
					// while "A" stays "A".
					triggerResultLink.Name = String.IsNullOrEmpty(name) ? null : name;
					
					if (linkEventDetail.IsThrow)
						triggerResultLink.CatchThrow = TriggerResultLinkCatchThrow.Throw;
					else
						triggerResultLink.CatchThrow = TriggerResultLinkCatchThrow.Catch;
					return triggerResultLink;
				case EventDetailType.Signal:
					var signalEventDetail = (SignalEventDetail)eventDetail;
					var triggerResultSignal = new TriggerResultSignal();
					if (signalEventDetail.SignalRef != null)
					{
                        triggerResultSignal.Name = String.IsNullOrEmpty(signalEventDetail.SignalRef.Name) ? null : signalEventDetail.SignalRef.Name;
					}
					// Only Throw is set explicitly. A catching signal leaves CatchThrow at its
					// default value, unlike the message and link cases, which set Catch.
					if (signalEventDetail.IsThrow)
						triggerResultSignal.CatchThrow = TriggerResultSignalCatchThrow.Throw;
					
					return triggerResultSignal;
				// Compensation carries no data, so an empty object is returned.
				case EventDetailType.Compensation:
					return new TriggerResultCompensation();
				case EventDetailType.Error:
					// Only the error code is copied.
					var resultError = new ResultError();
					resultError.ErrorCode = ((ErrorEventDetail) eventDetail).ErrorCode;
					return resultError;
				default:
					return null;
			}
		}

		/// <summary>
		/// Call maps to Call and Task maps to Assignment. Unspecified and any other value fall
		/// through to Unspecified.
		/// </summary>
		private StartEventImplementation GetStartImplementation(Implementation implementation)
		{
			switch(implementation)
			{
				case Implementation.Call:
					return StartEventImplementation.Call;
				case Implementation.Task:
					return StartEventImplementation.Assignment;
				case Implementation.Unspecified:
				default:
					return StartEventImplementation.Unspecified;
			}
		}

		/// <summary>
		/// Same mapping as GetStartImplementation, but into the intermediate-event enum.
		/// </summary>
		private IntermediateEventImplementation GetIntermediateImplementation(Implementation implementation)
		{
			switch (implementation)
			{
				case Implementation.Call:
					return IntermediateEventImplementation.Call;
				case Implementation.Task:
					return IntermediateEventImplementation.Assignment;
				case Implementation.Unspecified:
				default:
					return IntermediateEventImplementation.Unspecified;
			}
		}

		/// <summary>
		/// Same mapping again, into the end-event enum. Any Implementation value other than Call or
		/// Task yields Unspecified.
		/// </summary>
		private EndEventImplementation GetEndImplementation(Implementation implementation)
		{
			switch (implementation)
			{
				case Implementation.Call:
					return EndEventImplementation.Call;
				case Implementation.Task:
					return EndEventImplementation.Assignment;
				case Implementation.Unspecified:
				default:
					return EndEventImplementation.Unspecified;
			}
		}
	}
}
