/*
 * Static helpers that search, flatten and edit an in-memory BPMN 2.0 model. The model is built
 * from diagram models, collaborations, participants, processes, lanes, milestones, subprocesses,
 * artifacts and connectors. Most lookups walk the tree from the top down (model, then each
 * collaboration, then each participant's process, then nested subprocesses) and stop at the first
 * match, by Guid Id or by string BpmnId. The data-input and data-output helpers keep three
 * structures of a flow node in step: its data inputs or outputs, its first input or output set,
 * and the associations that link them to item-aware elements. Other helpers convert element types
 * between this model and the older BPMN namespace, translate durations between ISO 8601 and a
 * number-plus-unit text, and map implementation, resource and group data.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using DayWorkingTime = PrireNor.PM.BusinessEntities.BPMN.DayWorkingTime;
using GraphicalElement = PrireNor.PM.BusinessEntities.BPMN.GraphicalElement;
using WorkingTime = PrireNor.PM.BusinessEntities.BPMN.WorkingTime;

namespace PrireNor.PM.BusinessEntities.Util
{
    public static class BPMN20ModelUtil
    {
        /// <summary>
        /// Gets the diagram main participant.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <returns>PrireNor.PM.BusinessEntities.BPMN20.Participant</returns>
        public static Participant GetDiagramMainParticipant(Collaboration diagram)
        {
            // Returns the first participant flagged as main, in the order of diagram.Participants.
            // A collaboration with no flagged participant yields null, so callers must check
            // before use.
            Participant mainParticipant = null;
            foreach (Participant participant in diagram.Participants)
            {
                if (participant.IsMainParticipant)
                {
                    mainParticipant = participant;
                    break;
                }
            }
            return mainParticipant;
        }

        /// <summary>
        /// Gets the participants as graphical elements.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <returns></returns>
        public static List<GraphicalElementBase> GetParticipantsAsGraphicalElements(Collaboration diagram)
        {
            // Builds a new list of the participants typed as their base class. Adding or removing
            // entries in the result leaves diagram.Participants unchanged, but the participant
            // objects themselves are shared.
            var elements = new List<GraphicalElementBase>();
            foreach (Participant participant in diagram.Participants)
            {
                elements.Add(participant);
            }
            return elements;
        }

        /// <summary>
        /// Gets the parent participant.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="elementId">The element id.</param>
        /// <returns>PrireNor.PM.BusinessEntities.BPMN20.Participant</returns>
        public static Participant GetParentParticipant(Collaboration diagram, Guid elementId)
        {
            // Only elements listed directly in each participant's process are compared. Lanes,
            // milestones and the contents of subprocesses are not searched, so an element nested
            // in a subprocess yields null here.
            Participant parentParticipant = null;
            foreach (Participant participant in diagram.Participants)
            {
                foreach (GraphicalElementBase graphicalElement in participant.Process.GraphicalElements)
                {
                    if(graphicalElement.Id.CompareTo(elementId) == 0)
                    {
                        parentParticipant = participant;
                        break;
                    }
                }
            }
            return parentParticipant;
        }

        /// <summary>
        /// Gets the parent participant.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="elementId">The element id.</param>
        /// <returns>PrireNor.PM.BusinessEntities.BPMN20.Participant</returns>
        public static Participant GetParentParticipant(DiagramModel model, Guid elementId)
        {
            // Same direct-element search as the collaboration overload, applied to every
            // collaboration in the model. An element id found in no process returns null.
            Participant parentParticipant = null;
            foreach (Collaboration diagram in model.Diagrams)
            {
                foreach (Participant participant in diagram.Participants)
                {
                    foreach (GraphicalElementBase graphicalElement in participant.Process.GraphicalElements)
                    {
                        if (graphicalElement.Id.CompareTo(elementId) == 0)
                        {
                            parentParticipant = participant;
                            break;
                        }
                    }
                }
            }
            return parentParticipant;
        }

        /// <summary>
        /// Gets the diagram by element.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="elementId">The element id.</param>
        /// <returns>PrireNor.PM.BusinessEntities.BPMN20.Collaboration</returns>
        public static Collaboration GetDiagramByElement(DiagramModel model, Guid elementId)
        {
            // GetElementRecursive also searches participants, lanes, milestones, nested
            // subprocesses, message flows and diagram artifacts. This finds the diagram for any of
            // those kinds of element, not only for flow elements.
            foreach (Collaboration diagram in model.Diagrams)
            {
                GraphicalElementBase graphcicalElement = GetElementRecursive(diagram, elementId);
                if (graphcicalElement != null)
                {
                    // The first diagram in model order where the recursive lookup finds anything
                    // is returned.
                    return diagram;
                }
            }
            return null;
        }
        /// <summary>
        /// Gets the diagram.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="processId">The process id.</param>
        /// <returns></returns>
        public static Collaboration GetDiagram(DiagramModel model, Guid processId)
        {
            // Matches on the process Id, not on the participant Id. Returns the first
            // collaboration in model order that holds a participant whose process has that id, or
            // null.
            foreach (Collaboration diagram in model.Diagrams)
            {
                foreach (Participant participant in diagram.Participants)
                {
                    if (participant.Process.Id.CompareTo(processId) == 0)
                    {
                        return diagram;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the diagram processes.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="actualDiagram">The diagram in context.</param>
        /// <returns></returns>
        public static Dictionary<string, string> GetProcesses(DiagramModel model, Collaboration actualDiagram)
        {
            // Builds the list of processes from other diagrams, keyed by the process Id as text,
            // with a "Diagram - Participant" label as the value.
            var processList = new Dictionary<string, string>();
            foreach (Collaboration collaboration in model.Diagrams)
            {
                // The diagram in context is skipped by comparing collaboration Ids, so its own
                // processes never appear in the result.
                if (actualDiagram.Id.CompareTo(collaboration.Id) != 0)
                {
                    foreach (Participant participant in collaboration.Participants)
                    {
                        Boolean validProcess = true;
                        // A main participant with an empty process is left out, while other
                        // participants are listed even when their process has no elements. For
                        // example, a main participant with zero graphical elements is dropped, and
                        // a second participant in the same diagram with zero elements is kept.
                        if (participant.IsMainParticipant && participant.Process.GraphicalElements.Count < 1)
                        {
                            validProcess = false;
                        }
                        if (validProcess)
                        {
                            // Dictionary.Add throws ArgumentException if two listed participants
                            // share a process Id, so process Ids are expected to be unique across
                            // the other diagrams.
                            processList.Add(participant.Process.Id.ToString(), collaboration.DisplayName + " - " + participant.DisplayName);
                        }
                    }
                }
            }
            return processList;
        }

        /// <summary>
        /// Gets the process.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="processId">The process id.</param>        
        /// <returns></returns>
        public static BPMN20.Process GetProcess(DiagramModel model, Guid processId)
        {
            // The out value from each call is discarded. Only the process is returned, taken from
            // the first collaboration in model order that contains it.
            Participant parentParticipant;
            foreach (BPMN20.Collaboration collaboration in model.Diagrams)
            {
                BPMN20.Process process = GetProcess(collaboration, processId, out parentParticipant);
                if (process != null)
                    return process;
            }
            return null;
        }

        /// <summary>
        /// Finds a process by its own Id among the collaboration's participants and also reports
        /// the owning participant through the out parameter. parentParticipant is set to null first
        /// so it is always assigned, and it stays null, alongside the null return, when no
        /// participant's process matches.
        /// </summary>
        public static BPMN20.Process GetProcess(Collaboration collaboration, Guid processId, out Participant parentParticipant)
        {
            parentParticipant = null;
            foreach (Participant participant in collaboration.Participants)
            {
                if (participant.Process.Id.CompareTo(processId) == 0)
                {
                    parentParticipant = participant;
                    return participant.Process;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the element.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="elementId">The element id.</param>
        /// <returns>PrireNor.PM.BusinessEntities.BPMN20.GraphicalElementBase</returns>
        public static GraphicalElementBase GetElement(Collaboration diagram, Guid elementId)
        {
            // Convenience overload that starts with no container and discards whatever container
            // the search reports.
            Participant container = null;
            return GetElement(diagram, elementId, ref container);
        }

        /// <summary>
        /// Gets the element.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="elementId">The element id.</param>
        /// <param name="container">The container.</param>
        /// <returns></returns>
        public static GraphicalElementBase GetElement(Collaboration diagram, Guid elementId, ref Participant container)
        {
            // Each participant is searched in this order: the participant itself, its lanes, its
            // milestones, then its top-level process elements. The ref container is set to the
            // owning participant for lanes, milestones and process elements. It is left as passed
            // in when the match is a participant, a message flow or an artifact, so callers should
            // initialise it; the two-argument overload passes null.
            foreach (Participant participant in diagram.Participants)
            {
                if (participant.Id.CompareTo(elementId) == 0)
                {
                    return participant;
                }

                // Lanes are gathered from every lane set of the participant's process.
                foreach (LaneSet laneSet in participant.Process.LaneSets)
                {
                    foreach (Lane lane in laneSet.Lanes)
                    {
                        if (lane.Id.CompareTo(elementId) == 0)
                        {
                            container = participant;
                            return lane;
                        }
                    }
                }

                foreach (Milestone milestone in participant.Milestones)
                {
                    if (milestone.Id.CompareTo(elementId) == 0)
                    {
                        container = participant;
                        return milestone;
                    }
                }

                // Non-recursive here, so an element inside a subprocess is not found by this
                // overload; GetElementRecursive searches those.
                GraphicalElementBase graphicalElement = GetElement(participant.Process.GraphicalElements, elementId, false);
                if (graphicalElement != null)
                {
                    container = participant;
                    return graphicalElement;
                }
            }

            // Message flows belong to the collaboration rather than to a participant, so they are
            // checked once, after every participant has been searched.
            foreach (MessageFlow messageFlow in diagram.MessageFlows)
            {
                if (messageFlow.Id.CompareTo(elementId) == 0)
                {
                    return messageFlow;
                }
            }

            // Reached only when no participant, lane, milestone, process element or message flow
            // matched. The result is whatever the diagram's artifact indexer yields for this id.
            return diagram.Artifacts[elementId];
        }

        /// <summary>
        /// Gets the element.
        /// </summary>
        /// <param name="graphicalElements">The graphical elements.</param>
        /// <param name="elementId">The element id.</param>
        /// <param name="recursive">if set to <c>true</c> [recursive].</param>
        /// <returns>PrireNor.PM.BusinessEntities.BPMN20.GraphicalElementBase</returns>
        public static GraphicalElementBase GetElement(List<GraphicalElementBase> graphicalElements, Guid elementId, bool recursive)
        {
            // Depth-first search: each element is compared before its children. For a subprocess,
            // its artifacts are searched before its nested graphical elements. With recursive
            // false, only the given list is scanned.
            foreach (GraphicalElementBase graphicalElement in graphicalElements)
            {
                if (graphicalElement.Id.CompareTo(elementId) == 0)
                {
                    return graphicalElement;
                }
                
                if (recursive)
                {
                    var subProcess = (graphicalElement as SubProcess);
                    if (subProcess != null)
                    {
                        // The null check treats the indexer's null as "not among this subprocess's
                        // artifacts", and the search continues into the subprocess's elements.
                        GraphicalElementBase result = subProcess.Artifacts[elementId];
                        if (result != null)
                        {
                            return result;
                        }
                        // The recursion passes the same recursive flag, so subprocesses nested to
                        // any depth are searched. The search stops at the first non-null result.
                        result = GetElement(((SubProcess) graphicalElement).GraphicalElements, elementId, recursive);
                        if (result != null)
                        {
                            return result;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the element.
        /// </summary>
        /// <param name="graphicalElements">The graphical elements.</param>
        /// <param name="elementBpmnId">The element's bpmn id.</param>
        /// <param name="recursive">if set to <c>true</c> [recursive].</param>
        /// <returns>PrireNor.PM.BusinessEntities.BPMN20.GraphicalElementBase</returns>
        public static GraphicalElementBase GetElement(List<GraphicalElementBase> graphicalElements, string elementBpmnId,
            bool recursive)
        {
            // Matches on BpmnId using String.CompareTo, which compares by the current culture.
            // Subprocess artifacts below are matched with Equals, which is an ordinal comparison.
            foreach (GraphicalElementBase graphicalElement in graphicalElements)
            {
                if (graphicalElement.BpmnId.CompareTo(elementBpmnId) == 0)
                {
                    return graphicalElement;
                }

                if (recursive)
                {
                    var subProcess = (graphicalElement as SubProcess);
                    if (subProcess != null)
                    {
                        foreach (Artifact artifact in subProcess.Artifacts)
                        {
                            if (artifact.BpmnId.Equals(elementBpmnId))
                            {
                                return artifact;
                            }
                        }
                        GraphicalElementBase result = GetElement(((SubProcess)graphicalElement).GraphicalElements,
                            elementBpmnId, recursive);
                        if (result != null)
                        {
                            return result;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the element.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="elementBpmnId">The element's bpmn id.</param>
        /// <returns>PrireNor.PM.BusinessEntities.BPMN20.GraphicalElementBase</returns>
        public static GraphicalElementBase GetElement(Collaboration diagram, string elementBpmnId)
        {
            // Always searches recursively into subprocesses, but only within process elements.
            // Participants, lanes, milestones, message flows and diagram artifacts are not
            // matched, unlike GetElementRecursive with a string id.
            foreach (Participant participant in diagram.Participants)
            {
                GraphicalElementBase result = GetElement(participant.Process.GraphicalElements, elementBpmnId, true);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the element.
        /// </summary>
        /// <param name="flowElementContainer">The flow element container.</param>
        /// <param name="elementId">The element id.</param>
        /// <returns>PrireNor.PM.BusinessEntities.BPMN20.GraphicalElementBase</returns>
        public static GraphicalElementBase GetElement(IFlowElementsContainer flowElementContainer, Guid elementId)
        {
            // Non-recursive: only the container's lanes, its direct flow elements and its
            // artifacts are checked.
            return GetElement(flowElementContainer, elementId, false);
        }

        /// <summary>
        /// Gets the element.
        /// </summary>
        /// <param name="flowElementContainer">The flow element container.</param>
        /// <param name="elementId">The element id.</param>
        /// <param name="recursive">if set to <c>true</c> [recursive].</param>
        /// <returns>PrireNor.PM.BusinessEntities.BPMN20.GraphicalElementBase</returns>
        public static GraphicalElementBase GetElement(IFlowElementsContainer flowElementContainer, Guid elementId, bool recursive)
        {
            // The container's lanes are checked before its flow elements. Unlike the list-based
            // overloads, this walks FlowElements, so artifacts are matched only through the
            // container's Artifacts lookup at the end.
            foreach (LaneSet laneSet in flowElementContainer.LaneSets)
            {
                foreach (Lane lane in laneSet.Lanes)
                {
                    if (lane.Id.CompareTo(elementId) == 0)
                    {
                        return lane;
                    }
                }
            }
            foreach (FlowElement flowElement in flowElementContainer.FlowElements)
            {
                if (flowElement.Id.CompareTo(elementId) == 0)
                {
                    return flowElement;
                }

                if (recursive)
                {
                    var subProcess = (flowElement as SubProcess);
                    if (subProcess != null)
                    {
                        // A subprocess is searched as a container in its own right, so its lanes,
                        // flow elements and artifacts are all checked, again recursively.
                        GraphicalElementBase result = GetElement(subProcess, elementId, true);
                        if (result != null)
                        {
                            return result;
                        }
                    }                    
                }
            }

            // When nothing matched, the result comes from the container's artifact indexer for
            // this id.
            return flowElementContainer.Artifacts[elementId];
        }

        /// <summary>
        /// Gets the diagram's elements connectors.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="graphicalElement">The graphical element.</param>
        /// <param name="input">if set to <c>true</c> [input].</param>
        /// <param name="output">if set to <c>true</c> [output].</param>
        /// <param name="connectorType">Type of the connector.</param>
        /// <returns></returns>
        public static List<IConnectingObject> GetElementConnectors(Collaboration diagram, GraphicalElementBase graphicalElement, bool input, bool output, ConnectingObjectType connectorType)
        {
            // Gathers connectors from the top-level process elements of every participant, always
            // filtering by connectorType. Connectors inside subprocesses are not included.
            List<IConnectingObject> list = new List<IConnectingObject>();
            foreach (Participant participant in diagram.Participants)
            {
                List<IConnectingObject> elementsList = GetElementConnectors(participant.Process.GraphicalElements, graphicalElement, input, output, true, connectorType);
                if (elementsList.Count > 0)
                {
                    list.AddRange(elementsList);
                }
            }
            return list;
        }

        /// <summary>
        /// Gets the element's connectors.
        /// </summary>
        /// <param name="subProcess">The subProcess.</param>
        /// <param name="graphicalElement">The graphical element.</param>
        /// <param name="input">if set to <c>true</c> [input].</param>
        /// <param name="output">if set to <c>true</c> [output].</param>
        /// <param name="checkConnectingObjectType">if set to <c>true</c> [check connecting object type].</param>
        /// <param name="connectorType">Type of the connector.</param>
        /// <returns></returns>
        public static List<IConnectingObject> GetElementConnectors(SubProcess subProcess, GraphicalElementBase graphicalElement, bool input, bool output, bool checkConnectingObjectType, ConnectingObjectType connectorType)
        {
            // Searches only the subprocess's own element list for connectors; nested subprocesses
            // are not entered.
            return GetElementConnectors(subProcess.GraphicalElements, graphicalElement, input, output, checkConnectingObjectType, connectorType);
        }

        /// <summary>
        /// Gets the element's connectors.
        /// </summary>
        /// <param name="allElements">All elements.</param>
        /// <param name="graphicalElement">The graphical element.</param>
        /// <param name="input">if set to <c>true</c> [input].</param>
        /// <param name="output">if set to <c>true</c> [output].</param>
        /// <param name="checkConnectingObjectType">if set to <c>true</c> [check connecting object type].</param>
        /// <param name="connectorType">Type of the connector.</param>
        /// <returns></returns>
        public static List<IConnectingObject> GetElementConnectors(List<GraphicalElementBase> allElements, GraphicalElementBase graphicalElement, bool input, bool output, bool checkConnectingObjectType, ConnectingObjectType connectorType)
        {
            // A null graphicalElement yields an empty list. Elements that do not implement
            // IConnectingObject are ignored.
            var elementsList = new List<IConnectingObject>();
            if (graphicalElement != null)
            {
                foreach (GraphicalElementBase element in allElements)
                {
                    if (element is IConnectingObject)
                    {
                        var connectingObject = (IConnectingObject) element;
                        // When checkConnectingObjectType is false, every connecting object is
                        // considered and connectorType is ignored.
                        if (!checkConnectingObjectType || connectingObject.ConnectingObjectType == connectorType)
                        {
                            // input selects connectors arriving at the element (Target matches)
                            // and output selects connectors leaving it (Source matches). With both
                            // flags true, a connector whose source and target are both the element
                            // appears once for each matching check. Ids are compared, so a
                            // different object with the same Id counts as the same element.
                            if (input && connectingObject.Target != null)
                            {
                                if (connectingObject.Target.Id.CompareTo(graphicalElement.Id) == 0)
                                {
                                    elementsList.Add(connectingObject);
                                }
                            }
                            if (output && connectingObject.Source != null)
                            {
                                if (connectingObject.Source.Id.CompareTo(graphicalElement.Id) == 0)
                                {
                                    elementsList.Add(connectingObject);
                                }
                            }
                        }
                    }
                }
            }
            return elementsList;
        }

        /// <summary>
        /// Gets the element's recursively.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="elementId">The element id.</param>
        /// <returns>GraphicalElementBase</returns>
        public static GraphicalElementBase GetElementRecursive(Collaboration diagram, Guid elementId)
        {
            // Same search order as GetElement(Collaboration, Guid, ref Participant), except that
            // process elements are searched recursively into subprocesses. No owning participant
            // is reported.
            foreach (Participant participant in diagram.Participants)
            {
                if (participant.Id.CompareTo(elementId) == 0)
                {
                    return participant;
                }
                foreach (LaneSet laneSet in participant.Process.LaneSets)
                {
                    foreach (Lane lane in laneSet.Lanes)
                    {
                        if (lane.Id.CompareTo(elementId) == 0)
                        {
                            return lane;
                        }
                    }
                }
                foreach (Milestone milestone in participant.Milestones)
                {
                    if (milestone.Id.CompareTo(elementId) == 0)
                    {
                        return milestone;
                    }
                }
                GraphicalElementBase graphicalElement = GetElement(participant.Process.GraphicalElements, elementId, true);
                if (graphicalElement != null)
                {
                    return graphicalElement;
                }
            }
            // Message flows are looked up through their collection's Guid indexer, and a null
            // result is treated as not found. Artifacts are checked only after that.
            MessageFlow flow = diagram.MessageFlows[elementId];
            if (flow != null)
            {
                return flow;
            }
            return diagram.Artifacts[elementId];
        }


        /// <summary>
        /// Gets the element's recursively by bpmn element id.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="elementBpmnId">The element bpmn id.</param>
        /// <returns>GraphicalElementBase</returns>
        public static GraphicalElementBase GetElementRecursive(Collaboration diagram, string elementBpmnId)
        {
            // Same order as the Guid version but matches on BpmnId: participant, lanes,
            // milestones, process elements recursively into subprocesses, then message flows and
            // diagram artifacts, ending with null. String.CompareTo makes these comparisons
            // culture-sensitive.
            foreach (Participant participant in diagram.Participants)
            {
                if (participant.BpmnId.CompareTo(elementBpmnId) == 0)
                {
                    return participant;
                }
                foreach (LaneSet laneSet in participant.Process.LaneSets)
                {
                    foreach (Lane lane in laneSet.Lanes)
                    {
                        if (lane.BpmnId.CompareTo(elementBpmnId) == 0)
                        {
                            return lane;
                        }
                    }
                }
                foreach (Milestone milestone in participant.Milestones)
                {
                    if (milestone.BpmnId.CompareTo(elementBpmnId) == 0)
                    {
                        return milestone;
                    }
                }
                GraphicalElementBase graphicalElement = GetElement(participant.Process.GraphicalElements, elementBpmnId, true);
                if (graphicalElement != null)
                {
                    return graphicalElement;
                }
            }

            // Message flows and artifacts are matched here by a linear scan of BpmnId, since the
            // collections' indexers take a Guid.
            foreach (var messageFlow in diagram.MessageFlows)
            {
                if (messageFlow.BpmnId.CompareTo(elementBpmnId) == 0)
                {
                    return messageFlow;
                }
            }

            foreach (var artifact in diagram.Artifacts)
            {
                if (artifact.BpmnId.CompareTo(elementBpmnId) == 0)
                {
                    return artifact;
                }
            }
            return null;
        }


		/// <summary>
		/// Exists the graphical element.
		/// </summary>
		/// <param name="participant">The participant.</param>
		/// <param name="elementId">The element id.</param>
		/// <returns>System.Boolean.</returns>
		public static Boolean ExistGraphicalElement(Participant participant, Guid elementId)
        {
            // Only top-level process elements are checked, without entering subprocesses, followed
            // by lanes and milestones. The participant's own Id is not matched, so passing it
            // returns false unless an element shares that Id.
            GraphicalElementBase graphicalElement = GetElement(participant.Process.GraphicalElements, elementId, false);
            if (graphicalElement != null)
            {
                return true;
            }
            foreach (LaneSet laneSet in participant.Process.LaneSets)
            {
                foreach (Lane lane in laneSet.Lanes)
                {
                    if (lane.Id.CompareTo(elementId) == 0)
                    {
                        return true;
                    }
                }
            }
            foreach (Milestone milestone in participant.Milestones)
            {
                if (milestone.Id.CompareTo(elementId) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks whether Element belongs to Process. It accepts containers from either the older
        /// BPMN model (Pool, EmbeddedSubProcess) or the BPMN 2.0 model (Participant, SubProcess),
        /// and only Element.Id is used. Any other container type gives false.
        /// </summary>
        public static Boolean ExistGraphicalElement(IGraphicalElement Process, IGraphicalElement Element)
        {
            Boolean result = false;
            // The older model types are tested first. A Process that is neither a GraphicalElement
            // nor a GraphicalElementBase leaves result false.
            if (Process is GraphicalElement)
            {
                if (Process is PrireNor.PM.BusinessEntities.BPMN.Pool)
                {
                    var pool = (PrireNor.PM.BusinessEntities.BPMN.Pool)Process;
                    Boolean Exist = pool.ExistGraphicalElement(Element.Id);
                    if (Exist)
                    {
                        result = true;
                    }
                }
                else if (Process is PrireNor.PM.BusinessEntities.BPMN.EmbeddedSubProcess)
                {
                    var subProcess = (PrireNor.PM.BusinessEntities.BPMN.EmbeddedSubProcess)Process;
                    // Recursive lookup in the embedded subprocess's own elements, so elements in
                    // nested subprocesses count as contained.
                    var ProcessElement = subProcess.GetElement(subProcess.GraphicalElements, Element.Id, true);
                    if (ProcessElement != null)
                    {
                        result = true;
                    }
                }
            }
            else if (Process is GraphicalElementBase)//-> Convertion BPMN2.0
            {
                if (Process is Participant)
                {
                    var participant = (Participant)Process;
                    // Delegates to the participant overload, which does not enter subprocesses. An
                    // element nested inside one of the participant's subprocesses therefore gives
                    // false here.
                    result = ExistGraphicalElement(participant, Element.Id);
                }
                else if (Process is SubProcess)
                {
                    var subProcess = (SubProcess)Process;
                    var ProcessElement = subProcess.GetGraphicalElement(Element.Id);
                    if (ProcessElement != null)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the diagram's graphical elements.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <returns>List&lt;GraphicalElementBase&gt;.</returns>
        public static List<GraphicalElementBase> GetElements(Collaboration diagram)
        {
            // Flattens the diagram without adding the participants themselves.
            return GetElements(diagram, false);
        }

        /// <summary>
        /// Gets the diagram's graphical elements.
        /// </summary>
        /// <param name="diagram">The diagram.</param>        
        /// <param name="IncludeParticipant"></param>
        /// <returns>List&lt;GraphicalElementBase&gt;.</returns>
        public static List<GraphicalElementBase> GetElements(Collaboration diagram, Boolean IncludeParticipant)
        {
            // Flattens each process into one list with a single level of subprocess expansion: the
            // children of a top-level subprocess are added just before the subprocess itself. A
            // subprocess nested two levels down appears in the list, but its own children do not.
            // For example, a process with task A and subprocess S holding task B gives A, B, S,
            // then the participant when requested.
            var list = new List<GraphicalElementBase>();            
            foreach (Participant participant in diagram.Participants)
            {
                var process = participant.Process;
                foreach (GraphicalElementBase element in process.GraphicalElements)
                {
                    if (element is SubProcess && ((SubProcess)element).GraphicalElements.Count > 0)
                    {
                        list.AddRange(((SubProcess)element).GraphicalElements);
                    }

                    list.Add(element);
                }
                if (IncludeParticipant)
                    list.Add(participant);
            }
            return list;
        }


        /// <summary>
        /// Gets the diagram's graphical elements.
        /// </summary>
        /// <param name="diagram">The diagram.</param>        
        /// <param name="IncludeParticipant"></param>
        /// <returns>List&lt;GraphicalElementBase&gt;.</returns>
        public static List<GraphicalElementBase> GetElementsWithoutSubprocesElements(Collaboration diagram, Boolean IncludeParticipant)
        {
            // Like GetElements, but subprocess contents are never added. The list holds only each
            // process's direct elements, optionally followed by the participant.
            var list = new List<GraphicalElementBase>();            
            foreach (Participant participant in diagram.Participants)
            {
                var process = participant.Process;
                foreach (GraphicalElementBase element in process.GraphicalElements)
                {                    
                    list.Add(element);
                }
                if (IncludeParticipant)
                    list.Add(participant);
            }
            return list;
        }

        public static string GetISO8601DateTime(string date)
        {
            // DateTime.TryParse uses the current culture. On success, the value is rewritten with
            // the sortable "s" pattern: year-month-day, "T", then hours:minutes:seconds, with no
            // fraction and no offset. Text that does not parse is returned unchanged.
            DateTime parsedDate;
            if (DateTime.TryParse(date, out parsedDate))
            {
                date = parsedDate.ToString("s", System.Globalization.CultureInfo.InvariantCulture);
            }            
            return date;
        }

        public static string GetISO8601TimeSpan(string stringSpan , string timeUnit)
        {
            
            TimeSpan timeSpan;
            // Two number formats are tried so that both comma-decimal and dot-decimal input parse.
            // AllowDecimalPoint alone permits no sign, no whitespace and no group separators. So
            // "1,5" parses as 1.5 with the first format, and "2.5" fails the first and parses as
            // 2.5 with the second. "-1" or " 3" fail both and throw FormatException.
            var numberFormat1 = new NumberFormatInfo();
            numberFormat1.NumberDecimalSeparator = ",";
            numberFormat1.NumberGroupSeparator = ".";
            var numberFormat2 = new NumberFormatInfo();
            numberFormat2.NumberDecimalSeparator = ".";
            numberFormat2.NumberGroupSeparator = ",";
            Double value;
            if (!Double.TryParse(stringSpan, NumberStyles.AllowDecimalPoint, numberFormat1, out value) 
                && !Double.TryParse(stringSpan, NumberStyles.AllowDecimalPoint, numberFormat2, out value))
            {
                throw new FormatException("Not supported number format");
            }
            
            // Unknown or null units fall to the default case and are read as seconds. Months and
            // years are converted to days with the DayWorkingTime constants, so a fractional month
            // becomes a fractional number of days.
            switch (timeUnit)
            {
                case DayWorkingTime.CHB_SS:
                    timeSpan = TimeSpan.FromSeconds(value);
                    break;
                case DayWorkingTime.CHB_MI:
                    timeSpan = TimeSpan.FromMinutes(value);
                    break;
                case DayWorkingTime.CHB_HH:
                    timeSpan = TimeSpan.FromHours(value);
                    break;
                case DayWorkingTime.CHB_DD:
                    timeSpan = TimeSpan.FromDays(value);
                    break;
                case DayWorkingTime.CHB_MO:
                    // For example, a value of 2 with the month unit becomes 2 × DAYS_IN_A_MONTH
                    // days before the TimeSpan is built.
                    value = value * DayWorkingTime.DAYS_IN_A_MONTH;
                    timeSpan = TimeSpan.FromDays(value);
                    break;
                case DayWorkingTime.CHB_YY:
                    value = value * DayWorkingTime.DAYS_IN_A_YEAR;
                    timeSpan = TimeSpan.FromDays(value);
                    break;
                default:
                    timeSpan = TimeSpan.FromSeconds(value);
                    break;
            }
            // XmlConvert.ToString renders the TimeSpan as an ISO 8601 duration, prefixed with the
            // infinite-duration constant and a slash. For example, "1,5" with the hours unit gives
            // 1.5 hours, written as PT1H30M after the slash.
            String result = String.Format("{0}/{1}", WorkingTime.CHB_INFINITE_DURATION, XmlConvert.ToString(timeSpan));
            return result;
        }


        /// <summary>
        /// Gets the duration in old format.
        /// </summary>
        /// <param name="iso8601TimeSpan">The iso8601 time span.</param>
        /// <returns>System.String.</returns>
        public static string GetDurationInOldFormat(string iso8601TimeSpan)
        {
            // Reverses GetISO8601TimeSpan by reading the duration after the first slash. When
            // there is no slash, IndexOf returns -1 and Substring(0) keeps the whole string.
            // XmlConvert.ToTimeSpan throws FormatException for text that is not an ISO 8601
            // duration.
            string result = string.Empty;
            TimeSpan span = XmlConvert.ToTimeSpan(iso8601TimeSpan.Substring(iso8601TimeSpan.IndexOf("/") + 1));
            // The current thread culture supplies the decimal separator, used both to split the
            // default text of a double and to build the result. The output therefore depends on
            // that culture.
            CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Under one minute, the total seconds are written with default formatting; for
            // example, 45 seconds gives "45 SS".
            if (span.TotalSeconds < 60)
            {
                result = string.Format("{0} {1}", span.TotalSeconds, "SS");
            }
            else if (span.TotalSeconds >= 60 && span.TotalSeconds < 3600)
            {
                // Only the seconds component supplies the fraction: the digits after the separator
                // in Seconds/60 are appended to the whole minutes. For example, 90 seconds has
                // Minutes 1 and Seconds 30, and 30/60 = 0.5, giving "1.5 MI" in a culture that
                // uses "." as separator.
                double seconds = span.Seconds / 60.0;
                string strSeconds = span.Seconds != 0 ? seconds.ToString().Split(Convert.ToChar(culture.NumberFormat.NumberDecimalSeparator)).GetValue(1).ToString() : string.Empty;
                result = strSeconds.Equals(string.Empty) ? span.Minutes.ToString() : span.Minutes + culture.NumberFormat.NumberDecimalSeparator + strSeconds;
                result = string.Format("{0} {1}", result, "MI");
            }
            else if (span.TotalSeconds >= 3600 && span.TotalSeconds < 86400)
            {
                // Writes whole hours plus the fraction from the minutes component; seconds are
                // dropped. For example, PT1H30M gives Hours 1 and Minutes 30, and 30/60 = 0.5, so
                // the result is "1.5 HH".
                double minutes = span.Minutes / 60.0;
                string strMinutes = span.Minutes != 0 ? minutes.ToString().Split(Convert.ToChar(culture.NumberFormat.NumberDecimalSeparator)).GetValue(1).ToString() : string.Empty;
                result = strMinutes.Equals(string.Empty) ? span.Hours.ToString() : span.Hours + culture.NumberFormat.NumberDecimalSeparator + strMinutes;
                result = string.Format("{0} {1}", result, "HH");
            }
            else if (span.TotalSeconds >= 86400)
            {
                // Writes whole days plus the fraction from the hours component; minutes and
                // seconds are dropped. For example, 36 hours gives Days 1 and Hours 12, and 12/24
                // = 0.5, so the result is "1.5 DD".
                double hours = span.Hours / 24.0;
                string strHours = span.Hours != 0 ? hours.ToString().Split(Convert.ToChar(culture.NumberFormat.NumberDecimalSeparator)).GetValue(1).ToString() : string.Empty;
                result = strHours.Equals(string.Empty) ? span.Days.ToString() : span.Days + culture.NumberFormat.NumberDecimalSeparator + strHours;
                result = string.Format("{0} {1}", result, "DD");
            }
            return result;
        }

        /// <summary>
        /// Adds the data input.
        /// </summary>
        /// <param name="flowNodeWithDataInputs">The activity.</param>
        /// <param name="inputElement">The input element.</param>
        public static void AddDataInput(IFlowNodeWithDataInputs flowNodeWithDataInputs, IItemAwareElement inputElement)
        {
            // Supports only Activity and ThrowEvent nodes; any other implementation throws
            // ArgumentException before the node is touched. For activities, an IoSpecification and
            // a first input set are created when missing, and only InputSets[0] is used.
            var activity = flowNodeWithDataInputs as Activity;
            var throwEvent = flowNodeWithDataInputs as ThrowEvent;
            InputSet inputSet = null;
            if (activity != null)
            {
                if (activity.IoSpecification == null)
                {
                    activity.IoSpecification = new InputOutputSpecification();
                }

                if (activity.IoSpecification.InputSets.Count == 0)
                {
                    inputSet = new InputSet();
                    // The new set is added to the IoSpecification before any data input goes into
                    // it, so the data input created below is registered in this same set.
                    activity.IoSpecification.InputSets.Add(inputSet);
                }
                else
                {
                    inputSet = activity.IoSpecification.InputSets[0];
                }
            }
            else if (throwEvent != null)
            {
                // Throw events keep a single InputSet rather than a list, created here on first
                // use.
                if (throwEvent.InputSet != null)
                {
                    inputSet = throwEvent.InputSet;
                }
                else
                {
                    inputSet = new InputSet();
                    throwEvent.InputSet = inputSet;
                }
            }
            else
            {
                throw new ArgumentException("Not supported IFlowNodeWithDataInputs type");
            }
            
            DataInput dataInput = null;

            // An existing association is found by a source whose Id equals the input element's Id.
            // Repeated calls for the same element therefore reuse one DataInput instead of adding
            // another.
            var assoc = flowNodeWithDataInputs.DataInputAssociations.Find(dia =>
            {
                return dia.Source != null && dia.Source.Id == inputElement.Id;
            });

            if (assoc != null)
            {
                dataInput = assoc.Target as DataInput;
                if (dataInput != null)
                {
                    // The source is reassigned to the passed object, so an association that
                    // referred to an earlier object with the same Id now points at the current
                    // instance.
                    assoc.Source = (GraphicalElementBase) inputElement;
                }
                else
                {
                    System.Diagnostics.Debugger.Break();
                }
            }

            // A new DataInput is registered in three places that are kept in step. These are the
            // node's data inputs (on the IoSpecification for activities, on the event for throw
            // events), the chosen input set, and a new association from the element to the
            // DataInput; RemoveDataInput undoes all three. The cast to GraphicalElementBase throws
            // InvalidCastException if inputElement is not one.
            if (dataInput == null)
            {
                dataInput = new DataInput();
                if (activity != null)
                {
                    activity.IoSpecification.DataInputs.Add(dataInput);
                }
                else if(throwEvent != null)
                {
                    throwEvent.DataInputs.Add(dataInput);
                }
                inputSet.DataInputs.Add(dataInput);
                var dataInputAssociation = new DataInputAssociation();
                dataInputAssociation.Source = (GraphicalElementBase)inputElement;
                dataInputAssociation.Target = dataInput;
                flowNodeWithDataInputs.DataInputAssociations.Add(dataInputAssociation);
            }
        }

        /// <summary>
        /// Adds the data output.
        /// </summary>
        /// <param name="flowNodeWithDataOutputs">The activity.</param>
        /// <param name="outputElement">The output element.</param>
        public static void AddDataOutput(IFlowNodeWithDataOutputs flowNodeWithDataOutputs, IItemAwareElement outputElement)
        {
            // Output counterpart of AddDataInput: only Activity and CatchEvent nodes are accepted.
            // Activities get an IoSpecification and a first output set on demand, and only
            // OutputSets[0] is used.
            var activity = flowNodeWithDataOutputs as Activity;
            var catchEvent = flowNodeWithDataOutputs as CatchEvent;

            OutputSet outputSet = null;

            if (activity != null)
            {
                if (activity.IoSpecification == null)
                {
                    activity.IoSpecification = new InputOutputSpecification();
                }

                if (activity.IoSpecification.OutputSets.Count == 0)
                {
                    outputSet = new OutputSet();
                    activity.IoSpecification.OutputSets.Add(outputSet);
                }
                else
                {
                    outputSet = activity.IoSpecification.OutputSets[0];
                }
            }
            else if (catchEvent != null)
            {
                if (catchEvent.OutputSet != null)
                {
                    outputSet = catchEvent.OutputSet;
                }
                else
                {
                    outputSet = new OutputSet();
                    catchEvent.OutputSet = outputSet;
                }
            }
            else
            {
                throw new ArgumentException("Not supported IFlowNodeWithDataOutputs type");
            }

            DataOutput dataOutput = null;

            // Output associations run from the DataOutput to the element, so an existing one is
            // matched on its Target Id, the opposite end from the input case.
            var assoc = flowNodeWithDataOutputs.DataOutputAssociations.Find(doa =>
            {
                return doa.Target != null && doa.Target.Id == outputElement.Id;
            });

            if (assoc != null)
            {
                dataOutput = assoc.Source as DataOutput;
                if (dataOutput != null)
                {
                    // Retargets the found association to the passed instance with the same Id and
                    // keeps the existing DataOutput.
                    assoc.Target = (GraphicalElementBase) outputElement;
                }
                else
                {
                    System.Diagnostics.Debugger.Break();
                }
            }

            if (dataOutput == null)
            {
                // Registers the new DataOutput on the node (on its IoSpecification or on the catch
                // event) and in the output set. It also adds a new association whose Source is the
                // DataOutput and whose Target is the element.
                dataOutput = new DataOutput();
                if (activity != null)
                {
                    activity.IoSpecification.DataOutputs.Add(dataOutput);
                }
                else if (catchEvent != null)
                {
                    catchEvent.DataOutputs.Add(dataOutput);
                }
                outputSet.DataOutputs.Add(dataOutput);
                var dataOutputAssociation = new DataOutputAssociation();
                dataOutputAssociation.Source = dataOutput;
                dataOutputAssociation.Target = (GraphicalElementBase)outputElement;
                flowNodeWithDataOutputs.DataOutputAssociations.Add(dataOutputAssociation);
            }
        }

        /// <summary>
        /// Removes the data input.
        /// </summary>
        /// <param name="flowNodeWithDataInputs">The activity.</param>
        /// <param name="inputElement">The input element.</param>
        public static void RemoveDataInput(IFlowNodeWithDataInputs flowNodeWithDataInputs, IItemAwareElement inputElement)
        {
            // inputSet stays null for an activity without an IoSpecification or input sets, and
            // for a throw event without an InputSet. The removal below then skips the set.
            InputSet inputSet = null;

            var activity = flowNodeWithDataInputs as Activity;
            var throwEvent = flowNodeWithDataInputs as ThrowEvent;
            if (activity != null)
            {
                // The first input set is the one AddDataInput fills, so removal looks in that same
                // set.
                if (activity.IoSpecification != null && activity.IoSpecification.InputSets.Count > 0)
                {
                    inputSet = activity.IoSpecification.InputSets[0];
                }
            }
            else if(throwEvent != null)
            {
                inputSet = throwEvent.InputSet;
            }
            else
            {
                throw new ArgumentException("Not supported IFlowNodeWithDataInputs type");
            }

            // Does nothing when no association has a source with the element's Id. Node types
            // other than Activity and ThrowEvent have already thrown before this point, even when
            // there would be nothing to remove.
            var assoc = flowNodeWithDataInputs.DataInputAssociations.Find(dia =>
            {
                return dia.Source != null && dia.Source.Id == inputElement.Id;
            });

            if (assoc != null)
            {
                var dataInput = assoc.Target as DataInput;
                if (dataInput != null)
                {
                    if (activity != null && activity.IoSpecification != null)
                    {
                        // Collections are cleaned by the DataInput's Id. For an activity with no
                        // IoSpecification, the node-level list is skipped and only the association
                        // is removed.
                        activity.IoSpecification.DataInputs.Remove(dataInput.Id);
                    }
                    else if (throwEvent != null)
                    {
                        throwEvent.DataInputs.Remove(dataInput.Id);
                    }
                    // The element itself is never removed from the model; only the DataInput found
                    // through the association and that association are taken out.
                    flowNodeWithDataInputs.DataInputAssociations.Remove(assoc);
                    if (inputSet != null)
                    {
                        inputSet.DataInputs.Remove(dataInput.Id);
                    }
                }
                else
                {
                    System.Diagnostics.Debugger.Break();
                }
            }
        }

        /// <summary>
        /// Removes the data output.
        /// </summary>
        /// <param name="flowNodeWithDataOutputs">The activity.</param>
        /// <param name="outputElement">The output element.</param>
        public static void RemoveDataOutput(IFlowNodeWithDataOutputs flowNodeWithDataOutputs, IItemAwareElement outputElement)
        {
            // Output counterpart of RemoveDataInput. It locates the association by Target Id and
            // removes the DataOutput from the node, from the first output set and from the
            // association list.
            OutputSet outputSet = null;

            var activity = flowNodeWithDataOutputs as Activity;
            var catchEvent = flowNodeWithDataOutputs as CatchEvent;
            if (activity != null)
            {
                if (activity.IoSpecification != null && activity.IoSpecification.OutputSets.Count > 0)
                {
                    outputSet = activity.IoSpecification.OutputSets[0];
                }
            }
            else if (catchEvent != null)
            {
                outputSet = catchEvent.OutputSet;
            }
            else
            {
                throw new ArgumentException("Not supported IFlowNodeWithDataOutputs type");
            }

            var assoc = flowNodeWithDataOutputs.DataOutputAssociations.Find(doa =>
            {
                return doa.Target != null && doa.Target.Id == outputElement.Id;
            });
            if (assoc != null)
            {
                // The association's Source holds the DataOutput, matching the way AddDataOutput
                // builds it.
                var dataOutput = assoc.Source as DataOutput;
                if (dataOutput != null)
                {
                    if (activity != null && activity.IoSpecification != null)
                    {
                        activity.IoSpecification.DataOutputs.Remove(dataOutput.Id);
                    }
                    else if (catchEvent != null)
                    {
                        catchEvent.DataOutputs.Remove(dataOutput.Id);
                    }
                    flowNodeWithDataOutputs.DataOutputAssociations.Remove(assoc);
                    if (outputSet != null)
                    {
                        outputSet.DataOutputs.Remove(dataOutput.Id);
                    }
                }
                else
                {
                    System.Diagnostics.Debugger.Break();
                }
            }
        }

        /// <summary>
        /// Updates the association data input data outputs.
        /// </summary>
        /// <param name="associationConnector">The association connector.</param>
        public static void UpdateAssociationDataInputDataOutputs(Association associationConnector)
        {
            // Runs both directions for the same association, so a data element linked either way
            // is wired up. It becomes an input when it is the association's source and an output
            // when it is the association's target.
            UpdateAssociationDataInput(associationConnector);
            UpdataAssociationDataOutput(associationConnector);
        }

        /// <summary>
        /// Updates the data inputs.
        /// </summary>
        /// <param name="associationConnector">The association connector.</param>
        private static void UpdateAssociationDataInput(Association associationConnector)
        {
            // Applies when the association starts at an item-aware element such as a data object.
            var dataInputObject = associationConnector.Source as IItemAwareElement;
            if (dataInputObject != null)
            {
                // The association's target decides the branch. A node that accepts inputs is
                // handled directly; otherwise only a sequence flow target is handled, and any
                // other target is ignored.
                var flowNodeWithDataInputs = associationConnector.Target as IFlowNodeWithDataInputs;
                if (flowNodeWithDataInputs != null) //Task or throw event
                {
                    AddDataInput(flowNodeWithDataInputs, dataInputObject);
                }
                else //SeqFlow
                {
                    // An association attached to a sequence flow wires the element to both ends of
                    // that flow. It becomes an output of the flow's source node and an input of
                    // the flow's target node, each only when that node supports it. For example,
                    // data object D linked to flow T1→T2 gives T1 an output to D and T2 an input
                    // from D.
                    var sequenceFlow = associationConnector.Target as SequenceFlow;
                    if(sequenceFlow != null)
                    {
                        var flowNodeWithDataOutputs = sequenceFlow.Source as IFlowNodeWithDataOutputs;
                        if (flowNodeWithDataOutputs != null)
                        {
                            AddDataOutput(flowNodeWithDataOutputs, dataInputObject);
                        }
                        var flowNodeWithDataInputsForSeqFlow = sequenceFlow.Target as IFlowNodeWithDataInputs;
                        if (flowNodeWithDataInputsForSeqFlow != null)
                        {
                            AddDataInput(flowNodeWithDataInputsForSeqFlow, dataInputObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the data outputs.
        /// </summary>
        /// <param name="associationConnector">The association connector.</param>
        private static void UpdataAssociationDataOutput(Association associationConnector)
        {
            // Mirror case for an association that ends at an item-aware element.
            var dataOutputObject = associationConnector.Target as IItemAwareElement;
            if (dataOutputObject != null)
            {
                // A source node that produces outputs gets the element as an output; otherwise
                // only a sequence flow source is handled.
                var flowNodeWithDataOutputs = associationConnector.Source as IFlowNodeWithDataOutputs;
                if (flowNodeWithDataOutputs != null) //Task or Catch Event
                {
                    AddDataOutput(flowNodeWithDataOutputs, dataOutputObject);
                }
                else //Sequence Flow
                {
                    // When the association starts at a sequence flow, the same pairing is made as
                    // in the input case: an output of the flow's source node and an input of its
                    // target node.
                    var sequenceFlow = associationConnector.Source as SequenceFlow;
                    if (sequenceFlow != null)
                    {
                        var flowNodeWithDataOutputsForSeqFlow = sequenceFlow.Source as IFlowNodeWithDataOutputs;
                        if (flowNodeWithDataOutputsForSeqFlow != null)
                        {
                            AddDataOutput(flowNodeWithDataOutputsForSeqFlow, dataOutputObject);
                        }
                        var flowNodeWithDataInputsForSeqFlow = sequenceFlow.Target as IFlowNodeWithDataInputs;
                        if (flowNodeWithDataInputsForSeqFlow != null)
                        {
                            AddDataInput(flowNodeWithDataInputsForSeqFlow, dataOutputObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether [element in container] [the specified element].
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="container">The container.</param>
        /// <returns>
        /// <c>true</c> if [element in container] [the specified element]; otherwise, <c>false</c>.
        /// </returns>
        public static Boolean IsElementInContainer(GraphicalElementBase element, GraphicalElementBase container)
        {
            // Containment is decided by one point: the element's center or, for a connecting
            // object with waypoints, its first waypoint. An element lying partly outside the
            // container counts as inside when that point is inside, and as outside when it is not.
            var elementPosition = element.GraphicalProperties.Center;
            if (element is IConnectingObject && ((IConnectingObject)element).Points.Count > 0)
            {
                elementPosition = ((IConnectingObject)element).Points[0];
            }
            
            // The container's own rectangle test decides the result, including how points on the
            // border are treated.
            if (container.GraphicalProperties.IsPointInRectangle(elementPosition))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether [element in container] [the specified element].
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="container">The container.</param>
        /// <returns>
        /// <c>true</c> if [element in container] [the specified element]; otherwise, <c>false</c>.
        /// </returns>
        public static Boolean IsElementInContainer(GraphicalElement element, GraphicalElement container)
        {
            // Same one-point test for the older BPMN model, using its ConnectingObject type for
            // the first-waypoint case.
            var elementPosition = element.GraphicalProperties.Center;
            if (element is PrireNor.PM.BusinessEntities.BPMN.ConnectingObject && ((PrireNor.PM.BusinessEntities.BPMN.ConnectingObject)element).Points.Count > 0)
            {
                elementPosition = ((PrireNor.PM.BusinessEntities.BPMN.ConnectingObject)element).Points[0];
            }

            if (container.GraphicalProperties.IsPointInRectangle(elementPosition))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the added elements to group.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="group">The group.</param>
        public static void FindAddedElementsToGroup(Collaboration diagram, Group group)
        {
            // Only the direct elements of each process are tested, so elements inside subprocesses
            // are not added to the group.
            foreach (Participant participant in diagram.Participants)
            {
                FindAddedElementsToGroup(participant.Process.GraphicalElements, group);
            }
        }

        /// <summary>
        /// Finds the added elements to group.
        /// </summary>
        /// <param name="elements">The elements.</param>
        /// <param name="group">The group.</param>
        public static void FindAddedElementsToGroup(List<GraphicalElementBase> elements, Group group)
        {
            // Only adds elements. Elements already in the group that no longer lie inside its
            // bounds are kept. Groups inside the area are skipped, so groups are never nested, and
            // Contains prevents adding the same element twice.
            List<GraphicalElementBase> addedElements = GetAddedElements(elements, group);
            foreach (GraphicalElementBase element in addedElements)
            {
                if (element.ElementType != ElementType.Group)
                {
                    if (!group.GraphicalElements.Contains(element))
                    {
                        group.GraphicalElements.Add(element);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the elements added to the group.        
        /// </summary>
        /// <param name="graphicalElements">The graphical elements.</param>
        /// <param name="container">The container.</param>
        /// <returns>List[GraphicalElementBase].</returns>
        public static List<GraphicalElementBase> GetAddedElements(List<GraphicalElementBase> graphicalElements, GraphicalElementBase container)
        {
            // Uses the same center-or-first-waypoint point as IsElementInContainer and returns
            // matches in list order. An empty input gives an empty list.
            var addedElements = new List<GraphicalElementBase>();
            foreach (GraphicalElementBase element in graphicalElements)
            {
                PointF elementPosition = element.GraphicalProperties.Center;
                if (element is IConnectingObject && ((IConnectingObject)element).Points.Count > 0)
                {
                    elementPosition = ((IConnectingObject)element).Points[0];
                }

                if (container.GraphicalProperties.IsPointInRectangle(elementPosition))
                {
                    addedElements.Add(element);
                }
            }
            return addedElements;
        }

        /// <summary>
        /// Gets the groups from artifacts.
        /// </summary>
        /// <param name="artifacts">The artifacts.</param>
        /// <returns>List[Group].</returns>
        public static List<Group> GetGroupsFromArtifacts(List<Artifact> artifacts)
        {
            // Selection is by ElementType, not by runtime type. The as cast adds null for an
            // artifact whose ElementType is Group but which is not a Group instance.
            var groups = new List<Group>();

            foreach (Artifact artifact in artifacts)
            {
                if (artifact.ElementType == ElementType.Group)
                {
                    groups.Add(artifact as Group);
                }
            }

            return groups;
        }

        /// <summary>
        /// Gets the parent sub process.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="childElement">The child element.</param>
        /// <returns>SubProcess.</returns>
        public static SubProcess GetParentSubProcess(Collaboration diagram, GraphicalElementBase childElement)
        {
            // Only the top-level subprocesses of each process are entered. An element lying
            // directly in a process, or a participant, lane or milestone, yields null.
            // Participants without a process are skipped.
            SubProcess parentSubProcess = null;
            foreach (Participant participant in diagram.Participants)
            {
                if (participant.Process != null)
                {
                    foreach (GraphicalElementBase element in participant.Process.GraphicalElements)
                    {
                        var subProcess = element as SubProcess;
                        if (subProcess != null)
                        {
                            parentSubProcess = GetParentSubProcess(subProcess, childElement);
                            if (parentSubProcess != null)
                            {
                                return parentSubProcess;
                            }
                        }
                    }
                }
            }
            return parentSubProcess;
        }

        /// <summary>
        /// Gets the parent sub process.
        /// </summary>
        /// <param name="subProcess">The sub process.</param>
        /// <param name="childElement">The child element.</param>
        /// <returns>SubProcess.</returns>
        public static SubProcess GetParentSubProcess(SubProcess subProcess, GraphicalElementBase childElement)
        {
            // Returns subProcess when childElement is one of its direct elements. Otherwise it
            // searches nested subprocesses depth-first and returns the innermost one that directly
            // holds the child. A null child, or a child that is this subprocess itself, gives
            // null.
            SubProcess parentSubProcess = null;
            if (childElement != null)
            {
                if (subProcess.Id.CompareTo(childElement.Id) != 0)
                {
                    foreach (GraphicalElementBase graphicalElement in subProcess.GraphicalElements)
                    {
                        // The direct-child check runs before the nested search for each element,
                        // so a child found directly ends the loop at once.
                        if (graphicalElement.Id.CompareTo(childElement.Id) == 0)
                        {
                            parentSubProcess = subProcess;
                            break;
                        }
                        var possibleSubprocess = graphicalElement as SubProcess;
                        if (possibleSubprocess != null)
                        {
                            parentSubProcess = GetParentSubProcess(possibleSubprocess, childElement);
                            if (parentSubProcess != null)
                                break;
                        }
                    }
                }
            }
            return parentSubProcess;
        }

        /// <summary>
        /// Gets the sub process.
        /// </summary>
        /// <param name="parentDiagram"></param>
        /// <param name="subProcessId">The sub process id.</param>
        /// <returns>SubProcess.</returns>
        public static SubProcess GetSubProcess(Collaboration parentDiagram, Guid subProcessId)
        {
            // The first participant in order whose process contains the subprocess at any depth
            // wins; otherwise the result is null.
            SubProcess subProcess = null;
            foreach (Participant participant in parentDiagram.Participants)
            {
                subProcess = GetSubProcess(participant.Process.GraphicalElements, subProcessId);
                if (subProcess != null)
                {
                    break;
                }
            }
            return subProcess;
        }

        /// <summary>
        /// Gets the sub process.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="subProcessId">The sub process id.</param>
        /// <returns>SubProcess.</returns>
        public static SubProcess GetSubProcess(DiagramModel model, Guid subProcessId)
        {
            // The first diagram in model order that holds the id wins; otherwise the result is
            // null.
            SubProcess subProcess = null;
            foreach (Collaboration diagram in model.Diagrams)
            {
                subProcess = GetSubProcess(diagram, subProcessId);
                if (subProcess != null)
                {
                    break;
                }
            }
            return subProcess;
        }

        /// <summary>
        /// Gets the sub process.
        /// </summary>
        /// <param name="parentSubProcess">The parent sub process.</param>
        /// <param name="subProcessId">The sub process id.</param>
        /// <returns>SubProcess.</returns>
        public static SubProcess GetSubProcess(SubProcess parentSubProcess, Guid subProcessId)
        {
            // Searches only below the given subprocess, so passing the parent's own Id does not
            // return the parent itself.
            return GetSubProcess(parentSubProcess.GraphicalElements, subProcessId);
        }

        /// <summary>
        /// Gets the sub process.
        /// </summary>
        /// <param name="graphicalElements">The graphical elements.</param>
        /// <param name="subProcessId">The sub process id.</param>
        /// <returns>SubProcess.</returns>
        public static SubProcess GetSubProcess(List<GraphicalElementBase> graphicalElements, Guid subProcessId)
        {
            // Elements are filtered by ElementType.SubProcess before the cast, so elements of
            // other types are never entered. The search is depth-first: each subprocess is
            // compared, then its children are searched before the next sibling.
            SubProcess subProcess = null;
            foreach (GraphicalElementBase graphicalElement in graphicalElements)
            {
                if (graphicalElement.ElementType == ElementType.SubProcess)
                {
                    if (graphicalElement.Id.CompareTo(subProcessId) == 0)
                    {
                        subProcess = (SubProcess)graphicalElement;
                        break;
                    }
                    // A subprocess whose Id does not match is searched inside before later
                    // siblings are looked at.
                    subProcess = GetSubProcess(((SubProcess) graphicalElement).GraphicalElements, subProcessId);
                    if (subProcess != null)
                    {
                        break;
                    }
                }
            }
            return subProcess;
        }

        /// <summary>
        /// Non-recursive: returns only the subprocesses that are direct elements of each process.
        /// </summary>
        public static List<SubProcess> GetSubProcesses(Collaboration diagram)
        {
            return GetSubProcesses(diagram, false);
        }

        /// <summary>
        /// Gets the sub processes.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <param name="recursive"></param>
        /// <returns>List[SubProcess].</returns>
        public static List<SubProcess> GetSubProcesses(Collaboration diagram, Boolean recursive)
        {
            // Results are concatenated in participant order. AddRange copies the references, so
            // clearing the temporary list afterwards leaves the result intact.
            var subProcesses = new List<SubProcess>();
            foreach (Participant participant in diagram.Participants)
            {
                List<SubProcess> innerSubProcesses = GetSubProcesses(participant.Process.GraphicalElements, recursive);
                subProcesses.AddRange(innerSubProcesses);
                innerSubProcesses.Clear();
            }
            return subProcesses;
        }

        /// <summary>
        /// Returns only the direct child subprocesses.
        /// </summary>
        public static List<SubProcess> GetSubProcesses(SubProcess parentSubProcess)
        {
            return GetSubProcesses(parentSubProcess, false);
        }

        /// <summary>
        /// Gets the sub processes.
        /// </summary>        
        /// <param name="parentSubProcess">The parent sub process.</param>
        /// <returns>List[SubProcess].</returns>
        public static List<SubProcess> GetSubProcesses(SubProcess parentSubProcess, Boolean recursive)
        {
            return GetSubProcesses(parentSubProcess.GraphicalElements, recursive);
        }

        /// <summary>
        /// Gets the sub processes.
        /// </summary>
        /// <param name="graphicalElements">The graphical elements.</param>
        /// <param name="recursive"></param>
        /// <returns>List[SubProcess].</returns>
        public static List<SubProcess> GetSubProcesses(List<GraphicalElementBase> graphicalElements, bool recursive)
        {
            // Pre-order: when recursive is true, each subprocess is added before the ones nested
            // in it. For example, S1 containing S2 containing S3 gives S1, S2, S3 when recursive,
            // and just S1 otherwise.
            var subProcesses = new List<SubProcess>();
            foreach (GraphicalElementBase graphicalElement in graphicalElements)
            {
                var subProcess = graphicalElement as SubProcess;
                if (subProcess != null)
                {
                    subProcesses.Add(subProcess);
                    if (recursive)
                    {
                        var innerSubProcesses = GetSubProcesses(subProcess.GraphicalElements, true);
                        subProcesses.AddRange(innerSubProcesses);
                        innerSubProcesses.Clear();
                    }
                }
            }
            return subProcesses;
        }

        /// <summary>
        /// Determines whether [is valid element type for sub process] [the specified element type].
        /// </summary>
        /// <param name="elementType">Type of the element.</param>
        /// <returns><c>true</c> if [is valid element type for sub process] [the specified element type]; otherwise, <c>false</c>.</returns>
        public static Boolean IsValidElementTypeForSubProcess(ElementType elementType)
        {
            // Swimlane types (lane, milestone, participant) and message flows are rejected. Every
            // other type, including Other, is allowed inside a subprocess.
            switch(elementType)
            {
                case ElementType.Lane:                
                case ElementType.Milestone:
                case ElementType.Participant:
                case ElementType.MessageFlow:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Extension method that aligns an event subprocess's trigger type with its start event;
        /// subprocesses not triggered by an event are left unchanged. The first StartEvent in
        /// FlowElements supplies the event definition type and the parallel-multiple flag. With no
        /// start event, the trigger type defaults to Message and IsParallelTriggerEvent keeps its
        /// current value.
        /// </summary>
        public static void SetEventDefinitionType(this SubProcess subProcess)
        {
            if (!subProcess.TriggeredByEvent)
                return;
            var startEvents = subProcess.FlowElements.Find(graphicalElement => graphicalElement is StartEvent);
            if (startEvents != null)
            {
                var startEvent = (StartEvent)startEvents;
                if (subProcess.TriggerEventType != startEvent.EventDefinitions.EventDefinitionType)
                {
                    subProcess.TriggerEventType = startEvent.EventDefinitions.EventDefinitionType;
                }
                subProcess.IsParallelTriggerEvent = startEvent.IsParallelMultiple;
            }
            else
            {
                subProcess.TriggerEventType = EventDefinitionType.Message;
            }
        }

        /// <summary>
        /// Gets the call activities.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        /// <returns>List[CallActivity].</returns>
        public static List<CallActivity> GetCallActivities(Collaboration diagram)
        {
            return GetCallActivities(diagram, false);
        }

        /// <summary>
        /// Gets the call activities.
        /// </summary>        
        /// <param name="parentSubProcess">The parent sub process.</param>
        /// <returns>List[CallActivity].</returns>
        public static List<CallActivity> GetCallActivities(SubProcess parentSubProcess)
        {
            return GetCallActivities(parentSubProcess, false);
        }

        /// <summary>
        /// Collects call activities from each process's direct elements and, when recursive is
        /// true, from every subprocess at any depth. For each participant, top-level call
        /// activities come first, then those of its subprocesses in pre-order.
        /// </summary>
        public static List<CallActivity> GetCallActivities(Collaboration diagram, Boolean recursive)
        {
            var result = new List<CallActivity>();
            foreach (Participant participant in diagram.Participants)
            {
                List<CallActivity> callActivities = GetCallActivities(participant.Process.GraphicalElements);
                if (callActivities.Count > 0)
                {
                    result.AddRange(callActivities);
                }
                if (recursive)
                {
                    //Get all the subprocess
                    var subprocesses = BPMN20ModelUtil.GetSubProcesses(participant.Process.GraphicalElements, true);
                    
                    // Each subprocess from the recursive listing is scanned only for its direct
                    // call activities. Deeper levels appear as separate entries in that listing,
                    // so no call activity is counted twice.
                    foreach (var subprocess in subprocesses)
                    {   
                        var subprocessCallActivities = GetCallActivities(subprocess.GraphicalElements);
                        if (subprocessCallActivities.Count > 0)
                        {
                            result.AddRange(subprocessCallActivities);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same scheme below a subprocess: its own call activities come first, then, when recursive
        /// is true, those of each nested subprocess at any depth. The list built from the direct
        /// elements is extended in place and returned.
        /// </summary>
        public static List<CallActivity> GetCallActivities(SubProcess parentSubProcess, Boolean recursive)
        {
            List<CallActivity> callActivities = GetCallActivities(parentSubProcess.GraphicalElements);

            if (recursive)
            {
                List<SubProcess> subProcesses = GetSubProcesses(parentSubProcess, true);

                foreach (SubProcess subProcess in subProcesses)
                {
                    List<CallActivity> subProcessCallActivities = GetCallActivities(subProcess.GraphicalElements);
                    callActivities.AddRange(subProcessCallActivities);
                }
            }
            return callActivities;
        }

        /// <summary>
        /// Gets the call activities.
        /// </summary>
        /// <param name="graphicalElements">The graphical elements.</param>
        /// <returns>List[CallActivity].</returns>
        public static List<CallActivity> GetCallActivities(List<GraphicalElementBase> graphicalElements)
        {
            // Matches on ElementType rather than runtime type. The direct cast throws
            // InvalidCastException if an element reports CallActivity but is another class.
            var list = new List<CallActivity>();
            foreach (GraphicalElementBase graphicalElement in graphicalElements)
            {
                if (graphicalElement.ElementType == ElementType.CallActivity)
                {
                    list.Add((CallActivity)graphicalElement);
                }
            }
            return list;
        }

        /// <summary>
        /// Gets the element type.
        /// </summary>
        /// <param name="currentSpecificationElementType">Type of the current specification element.</param>
        /// <returns>PrireNor.PM.BusinessEntities.BPMN.ElementType.</returns>
        public static BPMN.ElementType GetElementType(ElementType currentSpecificationElementType)
        {
            // Maps BPMN 2.0 element types to the older BPMN enumeration. Types without a case,
            // such as BusinessRuleTask, become Other. Several pairs have different names, for
            // example Participant to Pool, SubProcess to EmbeddedSubProcess, CallActivity to
            // ReusableSubProcess, ExclusiveGateway to DataBasedGateway and TextAnnotation to
            // Annotation.
            switch (currentSpecificationElementType)
            {
                case ElementType.Collaboration:
                    return BPMN.ElementType.Diagram;
                case ElementType.Participant:
                    return BPMN.ElementType.Pool;
                case ElementType.Lane:
                    return BPMN.ElementType.Lane;
                case ElementType.Milestone:
                    return BPMN.ElementType.Milestone;
                case ElementType.AbstractTask:
                    return BPMN.ElementType.NoneTask;
                case ElementType.UserTask:
                    return BPMN.ElementType.UserTask;
                case ElementType.ServiceTask:
                    return BPMN.ElementType.ServiceTask;
                case ElementType.ReceiveTask:
                    return BPMN.ElementType.ReceiveTask;
                case ElementType.SendTask:
                    return BPMN.ElementType.SendTask;
                case ElementType.ScriptTask:
                    return BPMN.ElementType.ScriptTask;
                case ElementType.ManualTask:
                    return BPMN.ElementType.ManualTask;                
                case ElementType.SubProcess:
                    return BPMN.ElementType.EmbeddedSubProcess;
                case ElementType.CallActivity:
                    return BPMN.ElementType.ReusableSubProcess;
                case ElementType.ExclusiveGateway:
                    return BPMN.ElementType.DataBasedGateway;
                case ElementType.EventBasedGateway:
                    return BPMN.ElementType.EventBasedGateway;
                case ElementType.InclusiveGateway:
                    return BPMN.ElementType.InclusiveGateway;
                case ElementType.ComplexGateway:
                    return BPMN.ElementType.ComplexGateway;
                case ElementType.ParallelGateway:
                    return BPMN.ElementType.ParallelGateway;
                case ElementType.NoneStart:
                    return BPMN.ElementType.NoneStart;
                case ElementType.MessageStart:
                    return BPMN.ElementType.MessageStart;
                case ElementType.TimerStart:
                    return  BPMN.ElementType.TimerStart;
                case ElementType.ConditionalStart:
                    return  BPMN.ElementType.ConditionalStart;
                case ElementType.SignalStart:
                    return BPMN.ElementType.SignalStart;
                case ElementType.MultipleStart:
                    return BPMN.ElementType.MultipleStart;
                case ElementType.NoneEnd:
                    return BPMN.ElementType.NoneEnd;
                case ElementType.MessageEnd:
                    return BPMN.ElementType.MessageEnd;
                case ElementType.ErrorEnd:
                    return BPMN.ElementType.ErrorEnd;
                case ElementType.CancelEnd:
                    return BPMN.ElementType.CancelEnd;
                case ElementType.CompensationEnd:
                    return BPMN.ElementType.CompensateEnd;
                case ElementType.SignalEnd:
                    return BPMN.ElementType.SignalEnd;
                case ElementType.TerminateEnd:
                    return BPMN.ElementType.TerminateEnd;
                case ElementType.MultipleEnd:
                    return BPMN.ElementType.MultipleEnd;                    
                case ElementType.NoneIntermediate:
                    return  BPMN.ElementType.NoneIntermediate;
                case ElementType.MessageIntermediate:
                    return BPMN.ElementType.MessageIntermediate;
                case ElementType.TimerIntermediate:
                    return BPMN.ElementType.TimerIntermediate;
                case ElementType.CompensationIntermediate:
                    return  BPMN.ElementType.CompensateIntermediate;
                case ElementType.ConditionalIntermediate:
                    return  BPMN.ElementType.ConditionalIntermediate;
                case ElementType.LinkIntermediate:
                    return BPMN.ElementType.LinkIntermediate;
                case ElementType.SignalIntermediate:
                    return BPMN.ElementType.SignalIntermediate;
                case ElementType.ErrorIntermediate:
                    return BPMN.ElementType.ErrorIntermediate;
                case ElementType.CancelIntermediate:
                    return  BPMN.ElementType.CancelIntermediate;
                case ElementType.MultipleIntermediate:
                    return  BPMN.ElementType.MultipleIntermediate;
                case ElementType.SequenceFlow:
                    return BPMN.ElementType.SequenceFlow;
                case ElementType.MessageFlow:
                    return BPMN.ElementType.MessageFlow;
                case ElementType.Association:
                    return BPMN.ElementType.Association;
                case ElementType.DataObject:
                    return  BPMN.ElementType.DataObject;
                case ElementType.Group:
                    return BPMN.ElementType.Group;
                case ElementType.TextAnnotation:
                    return BPMN.ElementType.Annotation;
                case ElementType.FormattedTextArtifact:
                    return BPMN.ElementType.FormattedTextArtifact;
                case ElementType.HeaderArtifact:
                    return BPMN.ElementType.HeaderArtifact;
                case ElementType.ImageArtifact:
                    return BPMN.ElementType.ImageArtifact;
                case ElementType.CustomArtifact:
                    return BPMN.ElementType.CustomArtifact;
                default:
                    return BPMN.ElementType.Other;
            }
        }

        /// <summary>
        /// Gets the type of the element.
        /// </summary>
        /// <param name="oldElementType">Old type of the element.</param>
        /// <returns>ElementType.</returns>
        public static ElementType GetElementType(BPMN.ElementType oldElementType)
        {
            // Reverse mapping, but not an exact inverse. ReferenceTask folds into AbstractTask and
            // ReferenceSubProcess into SubProcess, so converting those back gives NoneTask and
            // EmbeddedSubProcess. Old types without a case become Other.
            switch (oldElementType)
            {
                case BPMN.ElementType.Diagram:
                    return ElementType.Collaboration;
                case BPMN.ElementType.Pool:
                    return ElementType.Participant;
                case BPMN.ElementType.Lane:
                    return ElementType.Lane;
                case BPMN.ElementType.Milestone:
                    return ElementType.Milestone;
                case BPMN.ElementType.NoneTask:
                case BPMN.ElementType.ReferenceTask:
                    return ElementType.AbstractTask;
                case BPMN.ElementType.UserTask:
                    return ElementType.UserTask;
                case BPMN.ElementType.ServiceTask:
                    return ElementType.ServiceTask;
                case BPMN.ElementType.ReceiveTask:
                    return ElementType.ReceiveTask;
                case BPMN.ElementType.SendTask:
                    return ElementType.SendTask;
                case BPMN.ElementType.ScriptTask:
                    return ElementType.ScriptTask;
                case BPMN.ElementType.ManualTask:
                    return ElementType.ManualTask;                
                case BPMN.ElementType.EmbeddedSubProcess:
                case BPMN.ElementType.ReferenceSubProcess:
                    return ElementType.SubProcess;
                case BPMN.ElementType.ReusableSubProcess:
                    return ElementType.CallActivity;
                case BPMN.ElementType.DataBasedGateway:
                    return ElementType.ExclusiveGateway;
                case BPMN.ElementType.EventBasedGateway:
                    return ElementType.EventBasedGateway;
                case BPMN.ElementType.InclusiveGateway:
                    return ElementType.InclusiveGateway;
                case BPMN.ElementType.ComplexGateway:
                    return ElementType.ComplexGateway;
                case BPMN.ElementType.ParallelGateway:
                    return ElementType.ParallelGateway;
                case BPMN.ElementType.NoneStart:
                    return ElementType.NoneStart;
                case BPMN.ElementType.MessageStart:
                    return ElementType.MessageStart;
                case BPMN.ElementType.TimerStart:
                    return ElementType.TimerStart;
                case BPMN.ElementType.ConditionalStart:
                    return ElementType.ConditionalStart;
                case BPMN.ElementType.SignalStart:
                    return ElementType.SignalStart;
                case BPMN.ElementType.MultipleStart:
                    return ElementType.MultipleStart;
                case BPMN.ElementType.NoneEnd:
                    return ElementType.NoneEnd;
                case BPMN.ElementType.MessageEnd:
                    return ElementType.MessageEnd;
                case BPMN.ElementType.ErrorEnd:
                    return ElementType.ErrorEnd;
                case BPMN.ElementType.CancelEnd:
                    return ElementType.CancelEnd;
                case BPMN.ElementType.CompensateEnd:
                    return ElementType.CompensationEnd;
                case BPMN.ElementType.SignalEnd:
                    return ElementType.SignalEnd;
                case BPMN.ElementType.TerminateEnd:
                    return ElementType.TerminateEnd;
                case BPMN.ElementType.MultipleEnd:
                    return ElementType.MultipleEnd;                
                case BPMN.ElementType.NoneIntermediate:
                    return ElementType.NoneIntermediate;
                case BPMN.ElementType.MessageIntermediate:
                    return ElementType.MessageIntermediate;
                case BPMN.ElementType.TimerIntermediate:
                    return ElementType.TimerIntermediate;
                case BPMN.ElementType.CompensateIntermediate:
                    return ElementType.CompensationIntermediate;
                case BPMN.ElementType.ConditionalIntermediate:
                    return ElementType.ConditionalIntermediate;
                case BPMN.ElementType.LinkIntermediate:
                    return ElementType.LinkIntermediate;
                case BPMN.ElementType.SignalIntermediate:
                    return ElementType.SignalIntermediate;
                case BPMN.ElementType.ErrorIntermediate:
                    return ElementType.ErrorIntermediate;
                case BPMN.ElementType.CancelIntermediate:
                    return ElementType.CancelIntermediate;
                case BPMN.ElementType.MultipleIntermediate:
                    return ElementType.MultipleIntermediate;
                case BPMN.ElementType.SequenceFlow:
                    return ElementType.SequenceFlow;
                case BPMN.ElementType.MessageFlow:
                    return ElementType.MessageFlow;
                case BPMN.ElementType.Association:
                    return ElementType.Association;
                case BPMN.ElementType.DataObject:
                    return ElementType.DataObject;
                case BPMN.ElementType.Group:
                    return ElementType.Group;
                case BPMN.ElementType.Annotation:
                    return ElementType.TextAnnotation;
                case BPMN.ElementType.FormattedTextArtifact:
                    return ElementType.FormattedTextArtifact;
                case BPMN.ElementType.HeaderArtifact:
                    return ElementType.HeaderArtifact;
                case BPMN.ElementType.ImageArtifact:
                    return ElementType.ImageArtifact;
                case BPMN.ElementType.CustomArtifact:
                    return ElementType.CustomArtifact;
                default:
                    return ElementType.Other;
            }
        }

        /// <summary>
        /// Gets the type of the element.
        /// </summary>
        /// <param name="taskType">Type of the task.</param>
        /// <returns>ElementType.</returns>
        /// <exception cref="System.NotImplementedException"></exception>
        public static ElementType GetElementType(TaskType taskType)
        {
            // Maps each task kind to its task element type. A TaskType value without a case throws
            // NotImplementedException rather than returning Other.
            switch (taskType)
            {
                case TaskType.Abstract:
                    return ElementType.AbstractTask;
                case TaskType.BusinessRule:
                    return ElementType.BusinessRuleTask;
                case TaskType.Manual:
                    return ElementType.ManualTask;
                case TaskType.Receive:
                    return ElementType.ReceiveTask;
                case TaskType.Script:
                    return ElementType.ScriptTask;
                case TaskType.Send:
                    return ElementType.SendTask;
                case TaskType.Service:
                    return ElementType.ServiceTask;
                case TaskType.User:
                    return ElementType.UserTask;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Gets the type of the element.
        /// </summary>
        /// <param name="gatewayType">Type of the gateway.</param>
        /// <returns>ElementType.</returns>
        /// <exception cref="System.NotImplementedException"></exception>
        public static ElementType GetElementType(GatewayType gatewayType)
        {
            // Maps each gateway kind one to one, including the parallel and exclusive event-based
            // variants. Any other value throws NotImplementedException.
            switch (gatewayType)
            {
                case GatewayType.Complex:
                    return ElementType.ComplexGateway;
                case GatewayType.Exclusive:
                    return ElementType.ExclusiveGateway;
                case GatewayType.Inclusive:
                    return ElementType.InclusiveGateway;
                case GatewayType.Parallel:
                    return ElementType.ParallelGateway;
                case GatewayType.EventBased:
                    return ElementType.EventBasedGateway;
                case GatewayType.EventBasedParallel:
                    return ElementType.EventBasedGatewayParallel;
                case GatewayType.EventBasedExclusive:
                    return ElementType.EventBasedGatewayExclusive;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Produces the text for the implementation attribute. Values other than WebService and
        /// Other give "##unspecified".
        /// </summary>
        public static String GetImplementationTextFromImplementation(Implementation ImplementationSource)
        {
            var result = "##unspecified";

            switch (ImplementationSource)
            {
                case Implementation.WebService:
                    result = "##WebService";
                    break;
                case Implementation.Other:
                    result = "##Other";
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Parses the implementation text with exact, case-sensitive matching. Anything else,
        /// including null and "##unspecified", gives Unspecified. Round trip: WebService becomes
        /// "##WebService", which parses back to WebService.
        /// </summary>
        public static Implementation GetImplementationFromText(string implementationText)
        { 
            var result = Implementation.Unspecified;

            switch (implementationText)
            {
                case "##WebService":
                    result = Implementation.WebService;
                    break;
                case "##Other":
                    result = Implementation.Other;
                    break;
            }
            return result;
        }        

        /// <summary>
        /// Swimlane elements are the participant, lane and milestone types. These are also the
        /// elements that the collaboration lookups check before process elements.
        /// </summary>
        public static Boolean IsSwimLaneElement(GraphicalElementBase graphicalElement)
        { 
            return graphicalElement is Participant
                || graphicalElement is Lane
                || graphicalElement is Milestone;
        }

        /// <summary>
        /// Gets the resource role bpmn id.
        /// </summary>
        /// <param name="resourceRole">The resource role.</param>
        /// <returns>String.</returns>
        public static string GetResourceBpmnId(ResourceRole resourceRole)
        {
            // Only the first XmlQualifiedName among the role's items counts, and only its local
            // Name, without the namespace. Returns an empty string when there is none.
            // GetResourceRole builds roles in exactly this shape.
            foreach (var item in resourceRole.Items)
            {
                XmlQualifiedName qualifiedName = item as XmlQualifiedName;
                if (qualifiedName != null)
                {
                    return qualifiedName.Name;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Formats the name of the resource.
        /// </summary>
        /// <param name="resourceName">Name of the resource.</param>
        /// <returns>String.</returns>
        /// <exception cref="System.Exception">Invalid resource name</exception>
        public static string FormatResourceName(string resourceName)
        {                        
            // Replaces each space with an underscore; for example, "Sales Team" becomes
            // "Sales_Team". Other whitespace is left as is, and null or empty names throw.
            if (!string.IsNullOrEmpty(resourceName))
            {
                return resourceName.Replace(" ", "_");                                
            }
            throw new Exception("Invalid resource name");
        }

        /// <summary>
        /// Gets the resource role.
        /// </summary>
        /// <param name="bpmnId">The BPMN id.</param>
        /// <param name="resources">The resources.</param>
        /// <returns>ResourceRole.</returns>
        public static ResourceRole GetResourceRole(string bpmnId, List<Resource> resources)
        {
            // A null list gives null, and so does a list with no match. Otherwise the first
            // resource whose BpmnId compares equal (by culture-sensitive CompareTo) is wrapped as
            // a new role. That role's only item is an XmlQualifiedName of the BpmnId, which
            // GetResourceBpmnId reads back.
            if (resources == null)
            {
                return null;
            }            
            ResourceRole role = null;
            Resource resource = resources.Find(res => res.BpmnId.CompareTo(bpmnId) == 0);
            if (resource != null)
            {
                role = new ResourceRole();
                var qName = new XmlQualifiedName(resource.BpmnId);
                role.Items = new object[] { qName };
            }

            return role;
        }

        /// <summary>
        /// Gets the resource roles.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>List[ResourceRole].</returns>
        public static List<ResourceRole> GetResourceRoles(GraphicalElementBase element)
        {
            // Activities own their resource roles; for a participant, the roles come from its
            // process. The returned list is the model's own list, so adding or removing roles
            // through it changes the element. Other element types give null.
            var activity = element as Activity;
            if (activity != null)
            {
                return activity.ResourceRoles;
            }

            var participant = element as Participant;
            if (participant != null)
            {                
                return participant.Process.ResourceRoles;
            }
            return null;
        }
    }
}
