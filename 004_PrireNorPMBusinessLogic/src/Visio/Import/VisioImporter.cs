/*
 * Builds a BPMN Collaboration from the shapes on one Visio page. Each shape is sorted by its
 * master name against the templates in Stencil.ImportItems into participants, lanes, milestones,
 * connectors or remaining shapes. Each shape is then read into a ShapeVO or ConnectorVO, with
 * geometry in points, and DiagramMapper turns these into graphical elements. ImportDiagram then
 * nests lanes and milestones into the participant whose box holds them and puts other elements
 * into the pool at their location. It then wires connector ends from Visio glue and places each
 * flow by its source. Stencil must be set before any import method runs, and subclasses supply
 * ImportParticipant.
 */
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Visio;
using PrireNor.PM.BusinessEntities.Visio.ValueObjects;
using PrireNor.PM.BusinessLogic.Command;
using PrireNor.PM.BusinessLogic.Visio.Mappers;
using Microsoft.Office.Interop.Visio;

namespace PrireNor.PM.BusinessLogic.Visio.Import
{
    /// <summary>
    /// Base importer whose one required extension point is ImportParticipant; ImportDiagram is the
    /// entry point that drives every other member.
    /// </summary>
    public abstract class VisioImporter
    {
        /// <summary>
        /// Templates whose ImportItems decide, by master name, which element type a Visio shape
        /// becomes; nearly every method reads it, so it must be assigned first.
        /// </summary>
        public StencilTemplate Stencil { get; set; }

        /// <summary>
        /// Returns the first participant whose box contains the shape's pin point, or null. The
        /// participant's pin is treated as its centre, with inclusive borders: PinX 300 and Width
        /// 200 give X from 200 to 400, so a shape pinned at 250 matches. Both points stay in Visio
        /// page coordinates, so no flip is needed.
        /// </summary>
        protected virtual Shape GetContainerParticipant(Shape shape, List<Shape> participants)
        {
            var pinX = shape.Cells["PinX"];
            var pinY = shape.Cells["PinY"];
            var shapePinX = pinX.get_ResultInt((short) VisUnitCodes.visPoints, 2);
            var shapePinY = pinY.get_ResultInt((short) VisUnitCodes.visPoints, 2);

            foreach (var participantShape in participants)
            {
                pinX = participantShape.Cells["PinX"];
                pinY = participantShape.Cells["PinY"];
                var width = participantShape.Cells["Width"];
                var height = participantShape.Cells["Height"];
                var participantWidth = width.get_ResultInt((short) VisUnitCodes.visPoints, 2);
                var participantHeight = height.get_ResultInt((short) VisUnitCodes.visPoints, 2);
                var participantX = pinX.get_ResultInt((short)VisUnitCodes.visPoints, 2) - participantWidth/2;
                var participantY = pinY.get_ResultInt((short)VisUnitCodes.visPoints, 2) - participantHeight/2;

                if (shapePinX >= participantX && shapePinX <= participantX + participantWidth &&
                    shapePinY >= participantY && shapePinY <= participantY + participantHeight)
                {
                    return participantShape;
                }
            }

            return null;
        }

        /// <summary>
        /// Keeps only text, width and pin X. Unlike ImportShape, X is not shifted to the left edge,
        /// Y is fixed at 0, and no Id or Master is set.
        /// </summary>
        protected virtual ShapeVO ImportMilestone(Shape shape)
        {
            var pinX = shape.Cells["PinX"];
            var width = shape.Cells["Width"];
            var milestone = new ShapeVO {Text = shape.Text, Y = 0, X = pinX.get_ResultInt((short) VisUnitCodes.visPoints, 2), Width = width.get_ResultInt((short) VisUnitCodes.visPoints, 2)};
            return milestone;
        }

        /// <summary>
        /// Converts Visio's bottom-up, pin-centred geometry into a top-left box measured down from
        /// the page top. With page height 800, PinY 700 and Height 100, Y = 800 - 700 - 50 = 50;
        /// PinX 150 and Width 100 give X = 100.
        /// </summary>
        protected virtual ShapeVO ImportShape(Shape shape, Page page)
        {
            var width = shape.Cells["Width"];
            var height = shape.Cells["Height"];
            var pinX = shape.Cells["PinX"];
            var pinY = shape.Cells["PinY"];
            var pageHeight = page.PageSheet.Cells["PageHeight"];
            var pageHeightInPoints = pageHeight.get_ResultInt((short)VisUnitCodes.visPoints, 2);

            var shapeVO = new ShapeVO();
            // visGetOrMakeGUID creates a GUID on the shape if it has none, so this call can change
            // the document. ConnectShapes looks elements up by this same ID.
            shapeVO.Id = shape.get_UniqueID((short) VisUniqueIDArgs.visGetOrMakeGUID);
            shapeVO.Text = shape.Text;
            shapeVO.Master = shape.Master.Name;
            shapeVO.Width = width.get_ResultInt((short) VisUnitCodes.visPoints, 2);
            shapeVO.Height = height.get_ResultInt((short) VisUnitCodes.visPoints, 2);
            shapeVO.X = pinX.get_ResultInt((short) VisUnitCodes.visPoints, 2) - shapeVO.Width/2;
            shapeVO.Y = pageHeightInPoints - pinY.get_ResultInt((short) VisUnitCodes.visPoints, 2) - shapeVO.Height/2;
            var shapeMapper = new ShapeMapper();
            shapeMapper.Items = Stencil.ImportItems;
            return shapeVO;
        }

        /// <summary>
        /// Reads only identity, text and the master's universal name; no geometry is taken. Source
        /// and Target are filled in later by ConnectShapes.
        /// </summary>
        protected virtual ConnectorVO ImportConnector(Shape shape)
        {
            var connector = new ConnectorVO();
            connector.Id = shape.get_UniqueID((short) VisUniqueIDArgs.visGetOrMakeGUID);
            connector.Text = shape.Text;
            connector.Master = shape.Master.NameU;
            var shapeMapper = new ShapeMapper {Items = Stencil.ImportItems};
            shapeMapper.ToConnectorElement(connector);
            return connector;
        }

        /// <summary>
        /// Keeps page shapes whose master name finds a participant template; a null result from the
        /// indexer means no match.
        /// </summary>
        protected virtual List<Shape> GetParticipants(Shapes pageShapes)
        {
            var participantTemplates = Stencil.ImportItems[ElementType.Participant];
            var participants = new List<Shape>();
            foreach (Shape shape in pageShapes)
            {
                var participantTemplate = participantTemplates[shape.Master.Name];
                if (participantTemplate != null)
                {
                    participants.Add(shape);
                }
            }
            return participants;
        }

        /// <summary>
        /// Same master-name filter as GetParticipants, applied to lane templates.
        /// </summary>
        protected virtual List<Shape> GetLanes(Shapes pageShapes)
        {
            var laneTemplates = Stencil.ImportItems[ElementType.Lane];
            var lanes = new List<Shape>();
            foreach (Shape shape in pageShapes)
            {
                var laneTemplate = laneTemplates[shape.Master.Name];
                if (laneTemplate != null)
                {
                    lanes.Add(shape);
                }
            }
            return lanes;
        }

        /// <summary>
        /// General form of the two filters above for any element type; ImportDiagram uses it for
        /// milestones and the three connector kinds.
        /// </summary>
        protected virtual List<Shape> GetShapes(ElementType elementType, Shapes pageShapes)
        {
            var shapeTemplates = Stencil.ImportItems[elementType];
            var shapes = new List<Shape>();
            foreach (Shape shape in pageShapes)
            {
                var shapeTemplate = shapeTemplates[shape.Master.Name];
                if (shapeTemplate != null)
                {
                    shapes.Add(shape);
                }
            }
            return shapes;
        }

        /// <summary>
        /// Picks the shapes that match a template of any type other than the six that ImportDiagram
        /// gathers separately. Those shapes are imported with ImportShape.
        /// </summary>
        protected virtual List<Shape> GetRemainingShapes(Shapes allShapes)
        {
            // Works on a copy so the RemoveAll calls below leave Stencil.ImportItems unchanged.
            var importItems = new ElementTemplateCollection();
            importItems.AddRange(Stencil.ImportItems);
            // Targets are stored as strings, so each is compared against the enum member's name.
            importItems.RemoveAll(importItem => importItem.Target == ElementType.Participant.ToString());
            importItems.RemoveAll(importItem => importItem.Target == ElementType.Milestone.ToString());
            importItems.RemoveAll(importItem => importItem.Target == ElementType.Lane.ToString());
            importItems.RemoveAll(importItem => importItem.Target == ElementType.MessageFlow.ToString());
            importItems.RemoveAll(importItem => importItem.Target == ElementType.DataAssociation.ToString());
            importItems.RemoveAll(importItem => importItem.Target == ElementType.SequenceFlow.ToString());

            var shapes = new List<Shape>();
            foreach (Shape shape in allShapes)
            {
                var importItem = importItems[shape.Master.Name];
                if (importItem != null)
                {
                    shapes.Add(shape);
                }
            }
            return shapes;
        }

        /// <summary>
        /// Called once for each participant shape, with the page, for example for its height.
        /// </summary>
        protected abstract ShapeVO ImportParticipant(Shape shape, Page page);

        /// <summary>
        /// The order is: classify shapes, build value objects, map them to elements, nest lanes and
        /// milestones, place the other elements, wire connector ends, and finally place flows by
        /// source.
        /// </summary>
        internal Collaboration ImportDiagram(Page page)
        {
            // Shared by both DiagramMapper calls and by ConnectShapes, which looks entries up by
            // the Visio unique ID that was stored as the value-object Id.
            var allElements = new Dictionary<string, GraphicalElementBase>();
            var participants = GetParticipants(page.Shapes);
            var lanes = GetLanes(page.Shapes);
            var milestones = GetShapes(ElementType.Milestone, page.Shapes);
            // The three connector kinds are merged into one list so that they are all imported as
            // ConnectorVO.
            var connectors = GetShapes(ElementType.MessageFlow, page.Shapes);
            connectors.AddRange(GetShapes(ElementType.DataAssociation, page.Shapes));
            connectors.AddRange(GetShapes(ElementType.SequenceFlow, page.Shapes));
            var remainingShapes = GetRemainingShapes(page.Shapes);
            var shapesVOs = new List<ShapeVO>();
            // Participants go first, then lanes, milestones and the rest. Lanes are later stacked
            // in the order they appear in elements, not by their page Y.
            participants.ForEach(shape =>shapesVOs.Add(ImportParticipant(shape, page)));
            lanes.ForEach(shape =>shapesVOs.Add(ImportShape(shape, page)));
            milestones.ForEach(shape => shapesVOs.Add(ImportMilestone(shape)));
            remainingShapes.ForEach(shape =>shapesVOs.Add(ImportShape(shape, page)));
            var connectorVOs = new List<ConnectorVO>();

            connectors.ForEach(visioConnector=>connectorVOs.Add(ImportConnector(visioConnector)));

            var elements = DiagramMapper.CreateGraphicalElements(Stencil, shapesVOs, allElements);
            elements.AddRange(DiagramMapper.CreateConnectors(Stencil, connectorVOs, allElements));
            var collaboration = new Collaboration {Name = page.Name};
            // Catch-all pool for elements that lie outside every imported participant. Its single
            // empty LaneSet lets LaneSets[0] be indexed below.
            var mainParticipant = new Participant {IsMainParticipant = true};
            mainParticipant.Process.LaneSets.Add(new LaneSet());
            collaboration.Participants.Add(mainParticipant);
            // The casts rely on ElementType matching the runtime class; a mismatch throws
            // InvalidCastException.
            collaboration.Participants.AddRange(elements.FindAll(graphicalElement => (graphicalElement.ElementType == ElementType.Participant)).ConvertAll(graphicalElement=>(Participant) graphicalElement));
            collaboration.Artifacts.AddRange(elements.FindAll(graphicalElement => (graphicalElement.ElementType == ElementType.TextAnnotation)).ConvertAll(graphicalElement => (Artifact)graphicalElement));
            collaboration.MessageFlows.AddRange(elements.FindAll(graphicalElement => graphicalElement.ElementType == ElementType.MessageFlow).ConvertAll(graphicalElement=>(MessageFlow)graphicalElement));
            var swimlanes = elements.FindAll(graphicalElement => (graphicalElement.ElementType == ElementType.Lane)).ConvertAll(graphicalElement=>(Lane) graphicalElement);
            // Each lane is matched to a pool by its page position before that position is
            // overwritten. Lanes outside every pool are not added anywhere.
            swimlanes.ForEach(swimlane => 
            {
                var parentSimlane = FindContainer(swimlane, collaboration.Participants);
                if (parentSimlane != null)
                {
                    // The new values describe the lane inside its pool: it is indented 50, spans
                    // the rest of the pool width, and sits directly below the previous lane. Lanes
                    // of height 100 and 80 get Y 0 and 100.
                    swimlane.GraphicalProperties.X = 50;
                    swimlane.GraphicalProperties.Width = parentSimlane.GraphicalProperties.Width - 50;
                    // Only the first lane set is used, so each matched participant must already
                    // have one.
                    var laneSet = parentSimlane.Process.LaneSets[0];
                    if (laneSet.Lanes.Count == 0)
                    {
                        swimlane.GraphicalProperties.Y = 0;
                    }
                    else
                    {
                        var lastLane = laneSet.Lanes[laneSet.Lanes.Count - 1];
                        swimlane.GraphicalProperties.Y = lastLane.GraphicalProperties.Y + lastLane.GraphicalProperties.Height;
                    }
                    parentSimlane.Process.LaneSets[0].Lanes.Add(swimlane);
                }
            });

            // A matched milestone spans the full height of its pool from Y 0 and keeps its X.
            // Milestones outside every pool are dropped.
            var milestones1 = elements.FindAll(graphicalElement => (graphicalElement.ElementType == ElementType.Milestone)).ConvertAll(graphicalElement => (Milestone)graphicalElement);
            foreach (var milestone in milestones1)
            {
                var parentSimlane = FindContainer(milestone, collaboration.Participants);
                if (parentSimlane != null)
                {
                    milestone.GraphicalProperties.Y = 0;
                    milestone.GraphicalProperties.Height = parentSimlane.GraphicalProperties.Height;
                    parentSimlane.Milestones.Add(milestone);
                }
                
            }
            // All remaining shape types go to the pool found at their location, or else to the
            // main participant. Connectors are skipped here because their pool depends on a source
            // that is not wired yet.
            foreach (var element in elements)
            {
                if (element.ElementType != ElementType.TextAnnotation &&
                    element.ElementType != ElementType.MessageFlow &&
                    element.ElementType != ElementType.Participant &&
                    element.ElementType != ElementType.Lane &&
                    element.ElementType != ElementType.Milestone &&
                    element.ElementType != ElementType.DataAssociation &&
                    element.ElementType != ElementType.SequenceFlow)
                {
                    var parentParticipant = CommandHelper.GetPoolFromLocation(collaboration, element.GraphicalProperties.Location);
                    if (parentParticipant == null)
                    {
                        parentParticipant = mainParticipant;
                    }
                    AddElementToParticipant(element, parentParticipant);
                }
            }
            // Must run before the loop below, which reads Source.
            ConnectShapes(allElements, page.Shapes);

            // A flow belongs to the pool of its source element; the target is not considered. A
            // flow with no source, or whose source lies outside every pool, goes to the main
            // participant.
            foreach (var element in
                elements.FindAll(graphicalElement => (graphicalElement.ElementType == ElementType.SequenceFlow || graphicalElement.ElementType == ElementType.DataAssociation)))
            {
                // Both SequenceFlow and DataAssociation elements are expected to implement
                // IConnectingObject; otherwise this cast throws.
                var sequenceFlow = (IConnectingObject)element;
                Participant parentParticipant = null;
                if(sequenceFlow.Source == null){
                    parentParticipant = mainParticipant;
                }else{
                    parentParticipant = CommandHelper.GetPoolFromLocation(collaboration,
                                                                                  sequenceFlow
                                                                                      .Source
                                                                                      .GraphicalProperties.Location);
                }
                if (parentParticipant == null)
                {
                    parentParticipant = mainParticipant;
                }
                AddElementToParticipant(element, parentParticipant);
            }
             
            return collaboration;
        }

        /// <summary>
        /// Tests the element's top-left point against each participant box, with inclusive edges,
        /// and returns the first match. The main participant is first in the list, so it is checked
        /// first.
        /// </summary>
        private  Participant FindContainer(GraphicalElementBase swimlane, List<Participant> participants)
        {
            foreach (var participant in participants)
            {
                if (swimlane.GraphicalProperties.X >= participant.GraphicalProperties.X && swimlane.GraphicalProperties.X <= participant.GraphicalProperties.X + participant.GraphicalProperties.Width 
                    && swimlane.GraphicalProperties.Y >= participant.GraphicalProperties.Y && swimlane.GraphicalProperties.Y <= participant.GraphicalProperties.Y + participant.GraphicalProperties.Height)
                {
                    return participant;
                }
            }
            return null;
        }

        /// <summary>
        /// Sets Source and Target on connector elements from Visio glue. Shapes without Connects,
        /// or whose element is not an IConnectingObject, are skipped.
        /// </summary>
        private void ConnectShapes(Dictionary<string, GraphicalElementBase> allElements, Shapes allShapes)
        {
            foreach (Shape shape in allShapes)
            {
                if (shape.Connects == null || shape.Connects.Count == 0)
                {
                    continue;
                }
                var uniqueID = shape.get_UniqueID((short) VisUniqueIDArgs.visGetOrMakeGUID);
                if (allElements.ContainsKey(uniqueID))
                {
                    var connectingObject = allElements[uniqueID] as IConnectingObject;
                    if (connectingObject != null) foreach (Connect connect in shape.Connects)
                    {
                        // The Connect's FromPart tells which end of this connector is glued: begin
                        // sets Source and end sets Target. Other parts are ignored.
                        var sourceID = (VisFromParts) connect.FromPart;
                        var targetID = connect.ToSheet;
                        var targetContainer = targetID.ContainingShape;
                        // Climbs out of groups to the outermost containing shape, stopping when
                        // the container is null or has ID 0. A connector glued to a subshape is
                        // therefore linked to its top-level group.
                        while (targetContainer != null && targetContainer.ID != 0)
                        {
                            targetID = targetContainer;
                            targetContainer = targetID.ContainingShape;
                        }
                        // This also creates a GUID on the target if it has none. A target that has
                        // no imported element leaves that end unset.
                        var destUniqueID = targetID.get_UniqueID((short) VisUniqueIDArgs.visGetOrMakeGUID);
                        if (sourceID == VisFromParts.visBegin)
                        {
                            if (allElements.ContainsKey(destUniqueID))
                            {
                                connectingObject.Source = allElements[destUniqueID];
                            }
                        }
                        else if (sourceID == VisFromParts.visEnd)
                        {
                            if (allElements.ContainsKey(destUniqueID))
                            {
                                connectingObject.Target = allElements[destUniqueID];
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// FlowElements go to the process's flow elements and Artifacts to its artifacts; any other
        /// element is not added.
        /// </summary>
        private static void AddElementToParticipant(GraphicalElementBase graphicalElement, Participant participant)
        {
            var flowElement = graphicalElement as FlowElement;
            if (flowElement != null)
            {
                participant.Process.FlowElements.Add((FlowElement) graphicalElement);
                return;
            }
            var artifact = graphicalElement as Artifact;
            if (artifact != null)
            {
                participant.Process.Artifacts.Add((Artifact) graphicalElement);
            }
        }
    }
}
