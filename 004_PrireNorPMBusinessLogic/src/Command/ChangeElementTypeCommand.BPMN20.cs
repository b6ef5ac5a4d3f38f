/*
 * Swaps a graphical element in a BPMN 2.0 collaboration diagram for a new element of another type
 * built by the element factory, carrying over what the new type can keep. DoChangeType first finds
 * the element, either in a participant's process or inside a subprocess. It then optionally
 * serializes the old element, builds the replacement and copies data into it, and swaps it into
 * the same container. Finally it repoints connectors, updates groups and notifies the element
 * manager. The serialize flag lets one routine serve both forward execution and undo.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.EventArgs;

namespace PrireNor.PM.BusinessLogic.Command
{
	partial class ChangeElementTypeCommand
	{
		/// <summary>
		/// Upcasts each message flow so the collaboration's message flows can join the element list
		/// that is searched for connectors.
		/// </summary>
		static Converter<MessageFlow, GraphicalElementBase> ToMessageFlow = delegate(MessageFlow mf)
		{
			return (GraphicalElementBase)mf;
		};

		/// <summary>
		/// Returns false with nothing changed when the diagram, the container or the element cannot
		/// be found; otherwise it performs the change, raises OnCommandExecuted and returns true.
		/// </summary>
		private bool DoChangeType(GraphicalElementEventArgs args, bool serialize)
		{
			// First look for the model and diagram
			Collaboration colab = DiagramModel.Diagrams[args.DiagramId];
			if (colab == null)
			{
				return false;
			}

			// Then look for the element
			IFlowElementsContainer container = null;
			GraphicalElementBase oldElement = null;
			SubProcess subProcess = null;
			// Without a SubProcessId the element is searched across the whole collaboration, and
			// GetElement reports the owning participant through the ref parameter, whose process
			// becomes the container.
			if (args.SubProcessId == null)
			{
				Participant partc = null;
				oldElement = BPMN20ModelUtil.GetElement(
					colab,
					((BaseElement)args.GraphicalElement).Id, ref partc);
				if (partc != null)
					container = partc.Process;
			}
			else
			{
				subProcess = BPMN20ModelUtil.GetSubProcess(colab, args.SubProcessId.Value);
				if (subProcess != null)
				{
					oldElement = subProcess.GetGraphicalElement(((BaseElement)args.GraphicalElement).Id);
				}
				// container is assigned even when subProcess is null, so the check below also
				// rejects a missing subprocess.
				container = subProcess;
			}

			if (container == null || oldElement == null)
			{
				return false;
			}

			if (serialize)
			{
				// Saved before anything is altered, so Undo can deserialize the element in its
				// original state.
				SerializeData(oldElement);
			}

			// Create the element
			GraphicalElementBase newElement = ElementFactory.GetElementFactory().Create(args.ElementType);
			// Copy the event types if are possible
			EventDefinitionCollection ecol = null;
			bool parallelMultiple = false;
			Event eventObj = newElement as Event;
			if (eventObj != null)
			{
				// The new event's definitions and parallel flag are saved here and restored after
				// CopyFrom, so the values set for the new type are the ones kept.
				ecol = eventObj.EventDefinitions;
				if (eventObj.EventType == EventType.Start || eventObj.EventType == EventType.Intermediate || eventObj.EventType == EventType.Boundary)
				{
					// Only start, intermediate and boundary events are cast to CatchEvent, the
					// type that carries IsParallelMultiple.
					parallelMultiple = ((CatchEvent)eventObj).IsParallelMultiple;
				}
			}
			// Copy the subprocess element is the case
			SubProcess destSubp = newElement as SubProcess;
			SubProcess origSubProcess = oldElement as SubProcess;
			if (destSubp != null && origSubProcess != null)
			{
				// Children are added before CopyFrom, so a change from one subprocess type to
				// another keeps its contents.
				destSubp.FlowElements.AddRange(origSubProcess.FlowElements);
				destSubp.Artifacts.AddRange(origSubProcess.Artifacts);
			}

			newElement.CopyFrom(oldElement);

			eventObj = newElement as Event;
			if (eventObj != null)
			{
				eventObj.EventDefinitions = ecol;
				if (eventObj.EventType == EventType.Start || eventObj.EventType == EventType.Intermediate || eventObj.EventType == EventType.Boundary)
				{
					((CatchEvent)eventObj).IsParallelMultiple = parallelMultiple;
				}
			}
			else
			{
				EventBasedGateway gateway = newElement as EventBasedGateway;
				if (gateway != null)
				{
					// Parallel and exclusive event-based gateway descriptors set Instantiate true
					// with the matching gateway type; any other descriptor leaves Instantiate
					// false.
					ElementDescriptor desc = args.ElementType;
					if (desc.Type == ElementType.EventBasedGatewayParallel)
					{
						gateway.Instantiate = true;
						gateway.EventGatewayType = BusinessEntities.BPMN20.EventBasedGatewayType.Parallel;
					}
					else if (args.ElementType.Type == ElementType.EventBasedGatewayExclusive)
					{
						gateway.Instantiate = true;
						gateway.EventGatewayType = BusinessEntities.BPMN20.EventBasedGatewayType.Exclusive;
					}
					else
					{
						gateway.Instantiate = false;
					}
				}
			}

			newElement.GraphicalProperties.CopyValues(oldElement.GraphicalProperties);
			// After copying the old graphical properties, the new element is always shown
			// collapsed.
			newElement.GraphicalProperties.Expanded = false;

			// Removal and insertion each pick FlowElements or Artifacts by the element's own kind,
			// because old and new element may be of different kinds.
			if (oldElement is FlowElement)
			{
				container.FlowElements.Remove((FlowElement)oldElement);
			}
			else
			{
				container.Artifacts.Remove((Artifact)oldElement);
			}
			if (newElement is FlowElement)
			{
				container.FlowElements.Add((FlowElement)newElement);
			}
			else
			{
				container.Artifacts.Add((Artifact)newElement);
			}

			// Now update the connectors
			List<GraphicalElementBase> GraphicalElements = new List<GraphicalElementBase>();
			// At top level the search spans every participant's process plus the message flows;
			// inside a subprocess only its own elements are searched.
			if (subProcess == null)
			{
				foreach (Participant p in colab.Participants)
				{
					GraphicalElements.AddRange(p.Process.GraphicalElements);
				}
				GraphicalElements.AddRange(colab.MessageFlows.ConvertAll<GraphicalElementBase>(ToMessageFlow));
			}
			else
			{
				GraphicalElements.AddRange(subProcess.GraphicalElements);
			}

			// The two lookups differ only in which of the first two flags is set; their results
			// get Target and then Source set to the new element, so no connector keeps referring
			// to the removed object.
			List<IConnectingObject> connectors = BPMN20ModelUtil.GetElementConnectors(GraphicalElements, newElement, true, false, false, default(ConnectingObjectType));
			connectors.ForEach(delegate(IConnectingObject ic)
				{
					ic.Target = newElement;
				});
			connectors.Clear();
			connectors = BPMN20ModelUtil.GetElementConnectors(GraphicalElements, newElement, false, true, false, default(ConnectingObjectType));
			connectors.ForEach(delegate(IConnectingObject ic)
				{
					ic.Source = newElement;
				});
			connectors.Clear();

			// If the element is a sub process and we transform to other element, we need to remove children
			if (oldElement is SubProcess)
			{
				// Uses a clone of args so deleting the old subprocess's children does not alter
				// the args reported below.
				CommandHelper.DeleteChildren(
					(GraphicalElementEventArgs)args.Clone(),
					(SubProcess)oldElement, ElementManager, false);
			}

			// Remove from groups
			if (subProcess != null)
			{
				// Group membership is updated in the scope that holds the element: the subprocess
				// or the collaboration.
				CommandHelper.RemoveElementFromGroups(subProcess.Artifacts, oldElement);
				CommandHelper.VerifyElementGroup(subProcess.Artifacts, newElement);
			}
			else
			{
				CommandHelper.RemoveElementFromGroups(colab.Artifacts, oldElement);
				CommandHelper.VerifyElementGroup(colab.Artifacts, newElement);
			}

			// Update arguments
			args.GraphicalElement = newElement;

			if (subProcess != null)
			{
				CommandHelper.SetEventDefinitionType(subProcess, ElementManager, colab);
			}

			ElementManager.OnCommandExecuted(args);
			return true;
		}
	}
}
