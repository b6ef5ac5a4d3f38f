/*
 * Turns one Visio page into a BPMN Collaboration by sorting the page's master-based shapes with
 * the templates in Stencil.ImportItems. ImportDiagram picks participants, lanes, milestones,
 * connectors and remaining shapes, and converts each to a ShapeVO or ConnectorVO. DiagramMapper
 * then builds graphical elements from those value objects. The elements are placed in order:
 * participants, artifacts and message flows go into the collaboration, and lanes and milestones go
 * into their enclosing participant. Flow nodes go into the pool found at their location, and
 * connectors go into the pool of their source shape. Connector ends are resolved from Visio glue
 * (ConnectShapes) before the connectors are placed, because their pool depends on the source
 * element.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Visio;
using PrireNor.PM.BusinessEntities.Visio.ValueObjects;
using Microsoft.Office.Interop.Visio;
using System.Windows.Forms;
using PrireNor.PM.BusinessLogic.Visio.Mappers;
using DevComponents.DotNetBar;
using PrireNor.PM.BusinessLogic.Command;

namespace PrireNor.PM.BusinessLogic.Visio.Import
{
    /// <summary>
    /// Base importer whose subclasses supply only ImportParticipant; the remaining methods are
    /// virtual and can be overridden to change how shapes are classified or measured.
    /// </summary>
    public abstract class Importer
    {

        /// <summary>
        /// Must be set before any import method runs, since every classification and mapping step
        /// reads Stencil.ImportItems.
        /// </summary>
        public StencilTemplate Stencil { get; set; }

        /// <summary>
        /// Returns the first participant whose rectangle contains the shape's pin point, or null if
        /// none does. The rectangle comes from the participant's pin minus half its size, with
        /// inclusive edges; for PinX 200 and Width 100 the accepted X range is 150 to 250. An odd
        /// width such as 101 gives left 150 and right 251, because of integer division.
        /// </summary>
        protected virtual Shape GetContainerParticipant(Shape shape, List<Shape> participants)
        {
            Cell cellPinX = shape.Cells["PinX"];
            Cell cellPinY = shape.Cells["PinY"];
            int pinX = cellPinX.get_ResultInt(VisUnitCodes.visPoints, 2);
            int pinY = cellPinY.get_ResultInt(VisUnitCodes.visPoints, 2);

            foreach (Shape participant in participants)
            {
                cellPinX = participant.Cells["PinX"];
                cellPinY = participant.Cells["PinY"];
                Cell cellWidth = participant.Cells["Width"];
                Cell cellHeight = participant.Cells["Height"];

                int width = cellWidth.get_ResultInt(VisUnitCodes.visPoints, 2);
                int height = cellHeight.get_ResultInt(VisUnitCodes.visPoints, 2);

                int left = cellPinX.get_ResultInt(VisUnitCodes.visPoints, 2) - width / 2;
                int top = cellPinY.get_ResultInt(VisUnitCodes.visPoints, 2) - height / 2;

                if (pinX >= left && pinX <= left + width && pinY >= top && pinY <= top + height)
                {
                    return participant;
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike ImportShape, no Id or Master is assigned here. X stays the pin (centre) rather
        /// than the left edge, and Y is fixed at 0.
        /// </summary>
        protected virtual ShapeVO ImportMilestone(Shape shape)
        {
            Cell cellX = shape.Cells["PinX"];
            Cell cellWidth = shape.Cells["Width"];
            return new ShapeVO()
                {
                    Text = shape.Text,
                    Y = 0,
                    X = cellX.get_ResultInt(VisUnitCodes.visPoints, 2),
                    Width = cellWidth.get_ResultInt(VisUnitCodes.visPoints, 2)
                };
        }

        /// <summary>
        /// Converts Visio's centre-based, bottom-up coordinates to a top-left origin. For page
        /// height 800, PinY 700 and Height 100, Y = 800 - 700 - 50 = 50. For PinX 300 and Width
        /// 120, X = 300 - 60 = 240.
        /// </summary>
        protected virtual ShapeVO ImportShape(Shape shape, Page page)
        {
            Cell cellWidth = shape.Cells["Width"];
            Cell cellHeight = shape.Cells["Height"];
            Cell cellPinX = shape.Cells["PinX"];
            Cell cellPinY = shape.Cells["PinY"];
            Cell cellContainerPageHeight = page.PageSheet.Cells["PageHeight"];

            int containerPageHeight = cellContainerPageHeight.get_ResultInt(VisUnitCodes.visPoints, 2);

            ShapeVO newShape = new ShapeVO();
            // visGetOrMakeGUID returns the shape's unique ID and creates one if the shape has
            // none. This is the same key ConnectShapes later uses to look up elements.
            newShape.Id = shape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);
            newShape.Text = shape.Text;
            newShape.Master = shape.Master.Name;

            newShape.Width = cellWidth.get_ResultInt(VisUnitCodes.visPoints
                , 2);

            newShape.Height = cellHeight.get_ResultInt(VisUnitCodes.visPoints
                , 2);

            newShape.X = cellPinX.get_ResultInt(VisUnitCodes.visPoints
                , 2) - newShape.Width / 2;

            newShape.Y = containerPageHeight - cellPinY.get_ResultInt(VisUnitCodes.visPoints, 2) - newShape.Height / 2;

            ShapeMapper mapper = new ShapeMapper();
            mapper.Items = Stencil.ImportItems;

            return newShape;
        }

        /// <summary>
        /// Uses the master's universal name (NameU), whereas the shape and classification methods
        /// use the local Name. The mapper then processes the connector against the stencil's import
        /// items.
        /// </summary>
        protected virtual ConnectorVO ImportConnector(Shape shape)
        {
            ConnectorVO newConnector = new ConnectorVO();
            newConnector.Id = shape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);
            newConnector.Text = shape.Text;
            newConnector.Master = shape.Master.NameU;

            ShapeMapper mapper = new ShapeMapper();
            mapper.Items = Stencil.ImportItems;
            mapper.ToConnectorElement(newConnector);

            return newConnector;
        }

        /// <summary>
        /// A shape qualifies when the Participant templates contain an entry for its master name;
        /// an indexer result of null means no match. This is the same test as GetShapes with
        /// ElementType.Participant.
        /// </summary>
        protected virtual List<Shape> GetParticipants(List<Shape> pageShapes)
        {
            ElementTemplateCollection items = Stencil.ImportItems[ElementType.Participant];
            List<Shape> elements = new List<Shape>();
            foreach (Shape shape in pageShapes)
            {
                ElementTemplate template = items[shape.Master.Name];
                if (template != null)
                {
                    elements.Add(shape);
                }
            }
            return elements;
        }

        /// <summary>
        /// Same selection as GetParticipants, but against the Lane templates.
        /// </summary>
        protected virtual List<Shape> GetLanes(List<Shape> pageShapes)
        {
            ElementTemplateCollection items = Stencil.ImportItems[ElementType.Lane];
            List<Shape> elements = new List<Shape>();
            foreach (Shape shape in pageShapes)
            {
                ElementTemplate template = items[shape.Master.Name];
                if (template != null)
                {
                    elements.Add(shape);
                }
            }
            return elements;
        }

        /// <summary>
        /// Expects every shape to have a master, since Master.Name is read unguarded; ImportDiagram
        /// filters out master-less shapes first.
        /// </summary>
        protected virtual List<Shape> GetShapes(ElementType elementType, List<Shape> pageShapes)
        {
            ElementTemplateCollection items = Stencil.ImportItems[elementType];
            List<Shape> elements = new List<Shape>();
            foreach (Shape shape in pageShapes)
            {
                ElementTemplate template = items[shape.Master.Name];
                if (template != null)
                {
                    elements.Add(shape);
                }
            }
            return elements;
        }

        /// <summary>
        /// Copies all import templates and drops those whose Target names one of the six types
        /// handled separately. Any shape whose master matches a remaining template is returned, so
        /// a new element type needs no change here unless it needs special handling.
        /// </summary>
        protected virtual List<Shape> GetRemainingShapes(List<Shape> allShapes)
        {
            ElementTemplateCollection importItems = new ElementTemplateCollection();
            importItems.AddRange(Stencil.ImportItems);
            importItems.RemoveAll(importItem => importItem.Target == ElementType.Participant.ToString());
            importItems.RemoveAll(importItem => importItem.Target == ElementType.Milestone.ToString());
            importItems.RemoveAll(importItem => importItem.Target == ElementType.Lane.ToString());
            importItems.RemoveAll(importItem => importItem.Target == ElementType.SequenceFlow.ToString());
            importItems.RemoveAll(importItem => importItem.Target == ElementType.MessageFlow.ToString());
            importItems.RemoveAll(importItem => importItem.Target == ElementType.Association.ToString());
            List<Shape> elements = new List<Shape>();
            foreach (Shape shape in allShapes)
            {
                ElementTemplate template = importItems[shape.Master.Name];
                if (template != null)
                {
                    elements.Add(shape);
                }
            }
            return elements;
        }

        /// <summary>
        /// The steps must stay in this order. Lanes and milestones need the participants already in
        /// collaboration.Participants, flow nodes need lanes in place for the pool lookup, and
        /// connectors need ConnectShapes to have set their Source.
        /// </summary>
        internal Collaboration ImportDiagram(Page page)
        {
            // Passed to both DiagramMapper calls and later searched by ConnectShapes with Visio
            // unique IDs as keys.
            Dictionary<string, GraphicalElementBase> allElements = new Dictionary<string, GraphicalElementBase>();
            List<Shape> pageShapes = new List<Shape>();
            // Shapes without a master are dropped here, so no later step has to guard Shape.Master
            // against null.
            foreach (Shape pageShape in page.Shapes)
            {
                if (pageShape.Master != null)
                {
                    pageShapes.Add(pageShape);
                }
            }

            List<Shape> participantsTemplates = GetParticipants(pageShapes);
            List<Shape> lanesTemplates = GetLanes(pageShapes);
            List<Shape> milestonesTemplates = GetShapes(ElementType.Milestone, pageShapes);
            List<Shape> connectorsTemplates = GetShapes(ElementType.MessageFlow, pageShapes);
            connectorsTemplates.AddRange(GetShapes(ElementType.Association, pageShapes));
            connectorsTemplates.AddRange(GetShapes(ElementType.SequenceFlow, pageShapes));
            List<Shape> remainingShapesTemplates = GetRemainingShapes(pageShapes);

            List<ShapeVO> shapeVOs = new List<ShapeVO>();
            // ShapeVOs are built in this order: participants, lanes, milestones, then the
            // remaining shapes. The lane loop below keeps the order in which DiagramMapper returns
            // the lanes.
            participantsTemplates.ForEach(shape => shapeVOs.Add(ImportParticipant(shape, page)));
            lanesTemplates.ForEach(shape => shapeVOs.Add(ImportShape(shape, page)));
            milestonesTemplates.ForEach(shape => shapeVOs.Add(ImportMilestone(shape)));
            remainingShapesTemplates.ForEach(shape => shapeVOs.Add(ImportShape(shape, page)));

            List<ConnectorVO> connectorsVOs = new List<ConnectorVO>();
            connectorsTemplates.ForEach(visioConnector => connectorsVOs.Add(ImportConnector(visioConnector)));

            List<GraphicalElementBase> graphicalElements = DiagramMapper.CreateGraphicalElements(Stencil, shapeVOs, allElements);
            graphicalElements.AddRange(DiagramMapper.CreateConnectors(Stencil, connectorsVOs, allElements));
            Collaboration collaboration = new Collaboration();
            collaboration.DisplayName = page.Name;
            // The main pool is added first and starts with one empty lane set. It receives any
            // flow node or connector that no other pool claims.
            Participant mainPool = new Participant();
            mainPool.IsMainParticipant = true;
            mainPool.Process.LaneSets.Add(new LaneSet());
            collaboration.Participants.Add(mainPool);
            collaboration.Participants.AddRange(graphicalElements.FindAll(graphicalElement => graphicalElement.ElementType == ElementType.Participant).ConvertAll<Participant>(
              delegate(GraphicalElementBase graphicalElement)
              {
                  return (Participant)graphicalElement;
              }));
            collaboration.Artifacts.AddRange(graphicalElements.FindAll(graphicalElement => graphicalElement is Artifact).ConvertAll<Artifact>(
              delegate(GraphicalElementBase graphicalElement)
              {
                  return (Artifact)graphicalElement;
              }));
            collaboration.MessageFlows.AddRange(graphicalElements.FindAll(graphicalElement => graphicalElement.ElementType == ElementType.MessageFlow).ConvertAll<MessageFlow>(
              delegate(GraphicalElementBase graphicalElement)
              {
                  return (MessageFlow)graphicalElement;
              }));
            List<Lane> lanes = graphicalElements.FindAll(graphicalElement => graphicalElement.ElementType == ElementType.Lane).ConvertAll<Lane>(
              delegate(GraphicalElementBase graphicalElement)
              {
                  return (Lane)graphicalElement;
              });

            // Each lane found inside a participant is appended to that participant's first lane
            // set, so that participant must already hold at least one lane set. Lanes are stacked
            // by height: with heights 100 and 80, the first gets Y 0 and the second Y 100. A lane
            // with no container is not added to any participant.
            foreach (Lane lane in lanes)
            {
                Participant participant = this.FindContainer(lane, collaboration.Participants);
                if (participant != null)
                {
                    // The lane's width is the participant's width less the same 50 used as its X.
                    lane.GraphicalProperties.X = 50;
                    lane.GraphicalProperties.Width = participant.GraphicalProperties.Width - 50;
                    LaneSet laneSet = participant.Process.LaneSets[0];
                    if (laneSet.Lanes.Count == 0)
                    {
                        lane.GraphicalProperties.Y = 0;
                    }
                    else
                    {
                        Lane lastLane = laneSet.Lanes[laneSet.Lanes.Count - 1];
                        lane.GraphicalProperties.Y = lastLane.GraphicalProperties.Y + lastLane.GraphicalProperties.Height;
                    }
                    participant.Process.LaneSets[0].Lanes.Add(lane);
                }
            }
            
            List<Milestone> milestones = graphicalElements.FindAll(graphicalElement => graphicalElement.ElementType == ElementType.Milestone).ConvertAll<Milestone>(
                delegate(GraphicalElementBase graphicalElement)
                {
                    return (Milestone)graphicalElement;
                });
            // Each contained milestone is given the full height of its participant from Y 0. A
            // milestone with no container is dropped.
            foreach (Milestone milestone in milestones)
            {
                Participant participant = this.FindContainer(milestone, collaboration.Participants);
                if (participant != null)
                {
                    milestone.GraphicalProperties.Y = 0;
                    milestone.GraphicalProperties.Height = participant.GraphicalProperties.Height;
                    participant.Milestones.Add(milestone);
                }
            }
            
            // Every element that is not an artifact, participant, lane, milestone or any kind of
            // flow is treated as a flow node. It is assigned by its location, with the main pool
            // as the fallback.
            foreach (GraphicalElementBase graphicalElement in graphicalElements)
            {
                if (!(graphicalElement is Artifact)
                    && graphicalElement.ElementType != ElementType.MessageFlow
                    && graphicalElement.ElementType != ElementType.Participant
                    && graphicalElement.ElementType != ElementType.Lane
                    && graphicalElement.ElementType != ElementType.Milestone
                    && graphicalElement.ElementType != ElementType.SequenceFlow
                    && graphicalElement.ElementType != ElementType.Association)
                {
                    Participant containerPool = CommandHelper.GetPoolFromLocation(collaboration, graphicalElement.GraphicalProperties.Location);
                    if(containerPool == null)
                    {
                        containerPool = mainPool;
                    }
                    AddElementToParticipant(graphicalElement, containerPool);
                }
            }
            
            // This has to run before the loop below, which picks a connector's pool from
            // connector.Source.
            this.ConnectShapes(allElements, page.Shapes);

            // Sequence flows and associations go to the pool of their source element. They fall
            // back to the main pool when there is no source or the source's location lies in no
            // pool.
            foreach (GraphicalElementBase graphicalElement in graphicalElements)
            {
                if (graphicalElement.ElementType == ElementType.Association
                    || graphicalElement.ElementType == ElementType.SequenceFlow)
                {
                    IConnectingObject connector = (IConnectingObject) graphicalElement;
                    Participant pool = null;
                    if (connector.Source == null)
                    {
                        pool = mainPool;
                    }
                    else
                    {
                        pool = CommandHelper.GetPoolFromLocation(collaboration, connector.Source.GraphicalProperties.Location);
                    }
                    if (pool == null)
                    {
                        pool = mainPool;
                    }
                    AddElementToParticipant(graphicalElement, pool);
                }
            }
            
            return collaboration;
        }
        /// <summary>
        /// Subclasses decide how a participant shape becomes a ShapeVO; ImportDiagram calls this
        /// once for each participant shape.
        /// </summary>
        protected abstract ShapeVO ImportParticipant(Shape shape, Page page);

        /// <summary>
        /// Tests only the element's top-left point against each participant's rectangle, with
        /// inclusive edges, and returns the first match. Before each test, a Y exactly 1 away from
        /// the participant's Y is snapped to it. This can change the element's Y even when that
        /// participant does not contain it.
        /// </summary>
        private Participant FindContainer(GraphicalElementBase swimlane, List<Participant> participants)
        {
            foreach (Participant participant in participants)
            {
                float localDelta = Math.Abs(swimlane.GraphicalProperties.Y - participant.GraphicalProperties.Y);
                if (localDelta == 1f)
                {
                    swimlane.GraphicalProperties.Y = participant.GraphicalProperties.Y;
                }

                if (swimlane.GraphicalProperties.X >= participant.GraphicalProperties.X
                    && swimlane.GraphicalProperties.X <= participant.GraphicalProperties.X + participant.GraphicalProperties.Width
                    && swimlane.GraphicalProperties.Y >= participant.GraphicalProperties.Y
                    && swimlane.GraphicalProperties.Y <= participant.GraphicalProperties.Y + participant.GraphicalProperties.Height)
                {
                    return participant;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Iterates the page's top-level shapes. It only handles shapes that have Connects and map
        /// to an IConnectingObject in allElements; all others are skipped.
        /// </summary>
        private void ConnectShapes(Dictionary<string, GraphicalElementBase> allElements, Shapes allShapes)
        {
            foreach (Shape shape in allShapes)
            {
                if (shape.Connects == null || shape.Connects.Count == 0)
                {
                    continue;
                }
                string shapeId = shape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);
                if (!allElements.ContainsKey(shapeId))
                {
                    continue;
                }
                IConnectingObject connector = (allElements[shapeId] as IConnectingObject);
                if (connector == null)
                {
                    continue;
                }
                // Glue at the connector's begin sets Source and glue at its end sets Target. Other
                // FromPart values are ignored, and if two connects hit the same end, the later one
                // wins.
                foreach (Connect connect in shape.Connects)
                {
                    VisFromParts fromPart = (VisFromParts)connect.FromPart;
                    Shape visioConnector = connect.ToSheet;
                    // Climbs ContainingShape until it reaches null or ID 0. Glue to a sub-shape of
                    // a group therefore resolves to the outermost group, whose ID is the one
                    // stored in allElements.
                    Shape container = visioConnector.ContainingShape;
                    while (container != null && container.ID != 0)
                    {
                        visioConnector = container;
                        container = visioConnector.ContainingShape;
                    }
                    string id = visioConnector.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);

                    if (fromPart == VisFromParts.visFromBegin)
                    {
                        // An end glued to a shape that produced no element leaves Source
                        // unchanged.
                        if (allElements.ContainsKey(id))
                        {
                            connector.Source = allElements[id];
                        }
                    }
                    else if (fromPart == VisFromParts.visFromEnd)
                    {
                        if (allElements.ContainsKey(id))
                        {
                            connector.Target = allElements[id];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The FlowElement check comes first, so an object that is both a FlowElement and an
        /// Artifact lands only in FlowElements. An object that is neither is not added anywhere.
        /// </summary>
        private static void AddElementToParticipant(GraphicalElementBase graphicalElement, Participant participant)
        {
            FlowElement flowElement = graphicalElement as FlowElement;
            if (flowElement != null)
            {
                participant.Process.FlowElements.Add((FlowElement)graphicalElement);
                return;           
            }
            Artifact artifact = graphicalElement as Artifact;
            if (artifact != null)
            {
                participant.Process.Artifacts.Add((Artifact)graphicalElement);
            }
        }
    }
}
