/*
 * Converts between a Visio page and the BPMN collaboration model in both directions. For import,
 * ProcessDiagramForImport sorts the page's shapes that have a master into pool, lane, milestone,
 * node and connector lists, using the element type the stencil manager returns for each master
 * name. GetDiagram then turns those lists into a Collaboration, placing lanes and milestones into
 * pools and nodes and connectors into participants by position. For export, the BuildVisio methods
 * create shapes for groups, pools, lanes, nodes and connectors from a model, recording node shapes
 * by model element id so connectors can be glued to them. Both directions flip between Visio's
 * bottom-up point coordinates, using the page height, and the model's top-down coordinates, and
 * several steps branch on the default stencil name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;

using CID = System.Runtime.InteropServices.COMException;
using Visio = Microsoft.Office.Interop.Visio;

using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

using BPMN20 = PrireNor.PM.BusinessEntities.BPMN20;

using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessLogic.Command;


namespace PrireNor.PM.BusinessLogic.Visio.Deprecated
{
    public class VisioDiagram
    {

        #region Constant

        /// <summary>
        /// Unit code passed to every cell read and write in this class, so page and shape sizes are
        /// exchanged in points.
        /// </summary>
        public const short Units = (short)Visio.VisUnitCodes.visPoints;

        /// <summary>
        /// Passed as the rounding argument of ResultInt when the page size cells are read as
        /// integers.
        /// </summary>
        public const short Rounded = 2;

        #endregion

        #region Constructor

       
        /// <summary>
        /// Only stores the owning document and page; no shapes are read until
        /// ProcessDiagramForImport or a BuildVisio method runs.
        /// </summary>
        public VisioDiagram(VisioDocument document, Visio.Page page)
        {
            this.document = document;
            this.page = page;
        }

        #endregion 

        #region Properties

        public Visio.Page Page
        {
            get { return page; }
        }

        /// <summary>
        /// Lazily caches the page's PageSheet, which holds the page-level cells such as PageWidth
        /// and PageHeight.
        /// </summary>
        public Visio.Shape Shape
        {
            get
            {
                if (shape == null) shape = page.PageSheet;
                return shape;
            }
        }

        /// <summary>
        /// Page size in points. The height is what every import and export step subtracts Y from
        /// when flipping between Visio's bottom-up axis and the model's top-down axis, and the
        /// cells are read again on each access.
        /// </summary>
        public Size Size
        {
            get
            {
                Visio.Cell cellWidth = Shape.Cells["PageWidth"];
                Visio.Cell cellHeight = Shape.Cells["PageHeight"];
                // Both dimensions are read as integers, so fractional page sizes lose their
                // fraction before any coordinate math uses them.
                int width = cellWidth.get_ResultInt(Units, Rounded);
                int height = cellHeight.get_ResultInt(Units, Rounded);
                return new Size(width, height);
            }
            // Writes whole-point values only, since the setter goes through set_ResultFromInt.
            set
            {
                Visio.Cell cellWidth = Shape.Cells["PageWidth"];
                Visio.Cell cellHeight = Shape.Cells["PageHeight"];
                cellWidth.set_ResultFromInt(Units, value.Width);
                cellHeight.set_ResultFromInt(Units, value.Height);
            }
        }

        public VisioDocument Document
        {
            get { return document; }
        }

        /// <summary>
        /// The five lists below are filled either by ProcessDiagramForImport from existing page
        /// shapes or by the export methods as they create shapes; ClearArrays, called only from the
        /// import step, is the only place they are emptied.
        /// </summary>
        public List<VisioPool> Pools
        {
            get { return pools; }
        }

        public List<VisioLane> Lanes
        {
            get { return lanes; }
        }

        public List<VisioMilestone> Milestones
        {
            get { return milestones; }
        }

        public List<VisioShape> Shapes
        {
            get { return shapes; }
        }

        public List<VisioTransition> Lines
        {
            get { return lines; }
        }

        #endregion  

        #region Class Members

        private Visio.Page page;
        private Visio.Shape shape;
        private VisioDocument document;

        #endregion 

        #region Auxiliar Members

       
        private List<VisioPool> pools = new List<VisioPool>();
      
        /// <summary>
        /// Maps a Visio pool shape's GUID to the Participant built for it in GetDiagram step 1;
        /// GetContainerPool reads it to hand lanes and milestones their model pool.
        /// </summary>
        private Dictionary<string, Participant> poolCorrelation = new Dictionary<string,Participant>();
        
        private List<VisioLane> lanes = new List<VisioLane>();
       
        private List<VisioMilestone> milestones = new List<VisioMilestone>();
        
        /// <summary>
        /// Holds every node type (events, activities, gateways, data, groups, annotations) on
        /// import; on export it also receives groups, nodes and, in BuildVisio2010Diagram, pool
        /// shapes.
        /// </summary>
        private List<VisioShape> shapes = new List<VisioShape>();
       
        private List<VisioTransition> lines = new List<VisioTransition>();

        #endregion 

        #region Import methods

        /// <summary>
        /// Classifies each top-level shape on the page, as enumerated by Page.Shapes, into one of
        /// the five lists; it must run before GetDiagram, which reads only these lists and never
        /// the page itself.
        /// </summary>
        public void ProcessDiagramForImport()
        {
            // Emptying the lists and the pool correlation first lets a second import start fresh
            // instead of appending duplicates.
            this.ClearArrays();

            string MasterName;
            BPMN20.ElementType prireNorShapeType;

         
            foreach (Visio.Shape vShape in this.Page.Shapes)
            {
                // Shapes without a master (plain drawing, text boxes) cannot be mapped to a BPMN
                // type and are skipped.
                if (vShape.Master != null)
                {                   
                    MasterName = string.Empty;

                    // For these four named stencils the local master Name is used for the lookup;
                    // for any other stencil the universal NameU is preferred and Name is used only
                    // when NameU is null or empty.
                    if ((document.Application.StencilManager.DefaultVisioStencilName == "ITP Process Modeler") 
                        || (document.Application.StencilManager.DefaultVisioStencilName == "iServer BPMN")
                        || (document.Application.StencilManager.DefaultVisioStencilName == "Kestrel BPMN")
                        || (document.Application.StencilManager.DefaultVisioStencilName == "Halvard BPMN"))
                    {
                        MasterName = vShape.Master.Name;
                    }
                    else
                    {                       
                        MasterName = string.IsNullOrEmpty(vShape.Master.NameU) ? vShape.Master.Name : vShape.Master.NameU;
                    }
                    
                    //Obtener el tipo de elemento de prirenor
                    prireNorShapeType = document.Application.StencilManager.GetBPMNElementType(MasterName);
                    // Abstract base types and conversation types fall through with no action, as
                    // does any type not listed, so those shapes are simply not imported.
                    switch (prireNorShapeType)
                    {
                        case BPMN20.ElementType.DataAssociation:
                            break;
                        case BPMN20.ElementType.Element:
                            break;
                        case BPMN20.ElementType.GraphicalElementBase:
                            break;
                        case BPMN20.ElementType.FlowElement:
                            break;
                        case BPMN20.ElementType.FlowNode:
                            break;
                        case BPMN20.ElementType.ConversationLink:
                            break;
                        case BPMN20.ElementType.ConversationAssociation:
                            break;
                        case BPMN20.ElementType.ConversationNode:
                            break;
                        case BPMN20.ElementType.CallConversation:
                            break;
                        case BPMN20.ElementType.Pool:

                            this.pools.Add(new VisioPool(this.document, this, vShape, prireNorShapeType));
                            break;

                        case BPMN20.ElementType.Lane:

                            this.lanes.Add(new VisioLane(this.document, this, vShape, prireNorShapeType));
                            break;

                        case BPMN20.ElementType.Milestone:

                            this.milestones.Add(new VisioMilestone(this.document, this, vShape, prireNorShapeType));
                            break;

                        case BPMN20.ElementType.Event:
                        case BPMN20.ElementType.StartEvent:
                        case BPMN20.ElementType.EndEvent:
                        case BPMN20.ElementType.CatchEvent:
                        case BPMN20.ElementType.ThrowEvent:
                        case BPMN20.ElementType.BoundaryEvent:
                        case BPMN20.ElementType.BoundaryNonInterruptEvent:
                        case BPMN20.ElementType.IntermediateThrowEvent:
                        case BPMN20.ElementType.IntermediateCatchEvent:
                        case BPMN20.ElementType.MessageEvent:
                        case BPMN20.ElementType.BoundaryMessageEvent:
                        case BPMN20.ElementType.BoundaryNonInterruptMessageEvent:
                        case BPMN20.ElementType.StartMessageEvent:
                        case BPMN20.ElementType.IntermediateCatchMessageEvent:
                        case BPMN20.ElementType.IntermediateThrowMessageEvent:
                        case BPMN20.ElementType.EndMessageEvent:
                        case BPMN20.ElementType.TimerEvent:
                        case BPMN20.ElementType.BoundaryTimerEvent:
                        case BPMN20.ElementType.BoundaryNonInterruptTimerEvent:
                        case BPMN20.ElementType.StartTimerEvent:
                        case BPMN20.ElementType.IntermediateCatchTimerEvent:
                        case BPMN20.ElementType.IntermediateThrowTimerEvent:
                        case BPMN20.ElementType.CancelEvent:
                        case BPMN20.ElementType.BoundaryCancelEvent:
                        case BPMN20.ElementType.IntermediateThrowCancelEvent:
                        case BPMN20.ElementType.EndCancelEvent:
                        case BPMN20.ElementType.CompensationEvent:
                        case BPMN20.ElementType.BoundaryCompensationEvent:
                        case BPMN20.ElementType.IntermediateThrowCompensationEvent:
                        case BPMN20.ElementType.EndCompensationEvent:
                        case BPMN20.ElementType.SignalEvent:
                        case BPMN20.ElementType.BoundarySignalEvent:
                        case BPMN20.ElementType.BoundaryNonInterruptSignalEvent:
                        case BPMN20.ElementType.StartSignalEvent:
                        case BPMN20.ElementType.IntermediateCatchSignalEvent:
                        case BPMN20.ElementType.IntermediateThrowSignalEvent:
                        case BPMN20.ElementType.EndSignalEvent:
                        case BPMN20.ElementType.MultipleEvent:
                        case BPMN20.ElementType.BoundaryMultipleEvent:
                        case BPMN20.ElementType.BoundaryNonInterruptMultipleEvent:
                        case BPMN20.ElementType.StartMultipleEvent:
                        case BPMN20.ElementType.IntermediateCatchMultipleEvent:
                        case BPMN20.ElementType.IntermediateThrowMultipleEvent:
                        case BPMN20.ElementType.EndMultipleEvent:
                        case BPMN20.ElementType.Activity:
                        case BPMN20.ElementType.Task:
                        case BPMN20.ElementType.ScriptTask:
                        case BPMN20.ElementType.ServiceTask:
                        case BPMN20.ElementType.UserTask:
                        case BPMN20.ElementType.SubProcess:
                        case BPMN20.ElementType.AdHocSubProcess:
                        case BPMN20.ElementType.TransactionSubProcess:
                        case BPMN20.ElementType.GateWay:
                        case BPMN20.ElementType.ExclusiveGateway:
                        case BPMN20.ElementType.InclusiveGateway:
                        case BPMN20.ElementType.ParallelGateway:
                        case BPMN20.ElementType.DataobjectReference:
                        case BPMN20.ElementType.DataObject:
                        case BPMN20.ElementType.Group:
                        case BPMN20.ElementType.TextAnnotation:
                            // All concrete events, activities, gateways, data objects, groups and
                            // text annotations share one list and are handled together in
                            // GetDiagram step 4.
                            this.shapes.Add(new VisioShape(this.document, this, vShape, prireNorShapeType));
                            break;
                        case BPMN20.ElementType.SequenceFlow:
                        case BPMN20.ElementType.MessageFlow:
                        case BPMN20.ElementType.Assosication:
                        case BPMN20.ElementType.AssosicationDirectional:
                            // Sequence flows, message flows and both association kinds are kept
                            // apart so GetDiagram can resolve their ends only after every node
                            // exists.
                            this.lines.Add(new VisioTransition(this.document, this, vShape, prireNorShapeType));
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the model in a fixed order: pools, lanes, milestones, other shapes, then
        /// connectors. Each later step looks up results from the earlier ones. It expects the
        /// import step to have run, and it throws if called twice, because the pool correlation is
        /// only cleared by the import step.
        /// </summary>
        public Collaboration GetDiagram()
        {
            // Maps Visio shape GUIDs to the model elements built from them; only pools (step 1)
            // and other shapes (step 4) are added, so connectors in step 5 can attach only to
            // those and not to lanes or milestones.
            Dictionary<string, GraphicalElementBase> htElements = new Dictionary<string, GraphicalElementBase>();

            Collaboration bpd = new Collaboration();
            // The collaboration takes the page name as its own name.
            bpd.Name = this.page.Name;

            //1. Construir los pools
            for (int i = 0; i < this.pools.Count; i++)
            {
                VisioPool vPool = this.pools[i];

                Participant pool = new Participant();
                
                // For this named stencil, participant masters other than the two- and three-lane
                // ones have their Visio width and height swapped when copied to the model.
                if (this.document.Application.StencilManager.DefaultVisioStencilName == "Halvard BPMN")
                {
                    if (vPool.Shape.Master.Name == "Participant, 2 lanes" || vPool.Shape.Master.Name == "Participant, 3 lanes")
                    {
                        pool.GraphicalProperties.Width = (float)vPool.Size.Width;
                        pool.GraphicalProperties.Height = (float)vPool.Size.Height;
                    }
                    else
                    {
                        pool.GraphicalProperties.Width = (float)vPool.Size.Height;
                        pool.GraphicalProperties.Height = (float)vPool.Size.Width;
                    }
                }
                else
                {
                    pool.GraphicalProperties.Width = (float)vPool.Size.Width;
                    pool.GraphicalProperties.Height = (float)vPool.Size.Height;
                }

                // Pool position depends on the stencil. In the default branch the Visio location
                // is treated as the center and converted to a top-left corner: page height 800,
                // pool at (400, 600), size 600 x 200 gives X = 400 - 300 = 100 and Y = 800 - 600 -
                // 100 = 100.
                if (this.document.Application.StencilManager.DefaultVisioStencilName == "iServer BPMN")
                {
                    pool.GraphicalProperties.X = (float)vPool.Location.X;
                    // Here X is the Visio X unchanged while Y is still flipped and shifted by half
                    // the height.
                    pool.GraphicalProperties.Y = this.Size.Height - vPool.Location.Y - (pool.GraphicalProperties.Size.Height / 2);
                }
                else if (this.document.Application.StencilManager.DefaultVisioStencilName == "Visio Basic Flowchart")
                {
                    
                    pool.GraphicalProperties.X = (float)vPool.Location.X;
                    // Y is the flipped location plus 50, with no half-height shift, and X is taken
                    // unchanged.
                    pool.GraphicalProperties.Y = this.Size.Height - vPool.Location.Y+50;
                    
                }
                else
                {
                    pool.GraphicalProperties.X = vPool.Location.X - (pool.GraphicalProperties.Size.Width / 2);
                    pool.GraphicalProperties.Y = this.Size.Height - vPool.Location.Y - (pool.GraphicalProperties.Size.Height / 2);
                }

                pool.Name = vPool.Text;

                bpd.Participants.Add(pool);

                // Both maps use the pool shape's GUID; the correlation serves lane and milestone
                // placement below, and htElements serves connector resolution in step 5.
                this.poolCorrelation.Add(vPool.VisioGuid, pool);
                htElements.Add(vPool.VisioGuid, pool);
            }

            //2. Lanes
            //for basic flowchart and bpmn: lanes are in upsite order
            //then, if not sorted, lane1 is getting the y of lane 5 and so, lane5 y+size, and so on
            if (this.document.Application.StencilManager.DefaultVisioStencilName == "Visio Basic Flowchart" || this.document.Application.StencilManager.DefaultVisioStencilName == "Visio BPMN Diagram")
            {
                // Sorting by descending Visio Y puts the lane highest on the page first, so lanes
                // at Y 500, 300 and 100 are stacked in that order from the top of the pool in the
                // loop below.
                this.lanes.Sort(delegate(VisioLane lane1, VisioLane lane2)
                {
                    return lane2.Location.Y.CompareTo(lane1.Location.Y);
                });
            }

            for (int i = 0; i < this.lanes.Count; i++)
            {
                VisioLane vLane = this.lanes[i];
                Lane lane = new Lane();

                lane.Name = vLane.Text;

                // A lane is attached to the first pool whose bounds contain its location; a lane
                // inside no pool is dropped from the model.
                Participant pool = this.GetContainerPool(vLane);
                if (pool != null)
                {
                    // Lane geometry is relative to its pool: it starts 50 points in from the
                    // pool's left edge and runs to the right edge, so a 600-wide pool gives a lane
                    // at X 50 with width 550.
                    lane.GraphicalProperties.X = 50;
                    lane.GraphicalProperties.Width = pool.GraphicalProperties.Width - 50;
                    lane.GraphicalProperties.Height = (float)vLane.Size.Height;

                    // Every lane goes into the pool's first lane set, which is created on demand;
                    // after this, the count check below always passes.
                    if (pool.Process.LaneSets.Count == 0)
                    {
                        pool.Process.LaneSets.Add(new LaneSet());
                    }

                    if (pool.Process.LaneSets.Count > 0)
                    {
                        List<Lane> colLanes = pool.Process.LaneSets[0].Lanes;

                        if (colLanes.Count == 0)
                        {
                            // Lanes are stacked top-down in list order: heights 120 and 80 give Y
                            // values 0 and 120, and a third lane would start at 200.
                            lane.GraphicalProperties.Y = 0;
                        }
                        else
                        {
                            Lane L = colLanes[colLanes.Count - 1];
                            lane.GraphicalProperties.Y = L.GraphicalProperties.Y + L.GraphicalProperties.Height;
                        }

                        colLanes.Add(lane);
                    }
                }
            }

            //3. Hitos
            for (int i = 0; i < this.milestones.Count; i++)
            {
                VisioMilestone vMilestone = this.milestones[i];
                Milestone milestone = new Milestone();

                milestone.Name = vMilestone.Text;

                // Milestones use the same containment test as lanes and are dropped when no pool
                // contains them.
                Participant pool = this.GetContainerPool(vMilestone);
                if (pool != null)
                {
					// A milestone spans the full height of its pool from the top, and its X is the
					// raw Visio location X rather than a corner derived from half the width.
					milestone.GraphicalProperties.Y = 0;
                    if (this.document.Application.StencilManager.DefaultVisioStencilName == "Visio Basic Flowchart")
                    {                        
						milestone.GraphicalProperties.X = vMilestone.Location.X - 50; // para evitar un desborde
                    }
                    else 
                    {
						milestone.GraphicalProperties.X = vMilestone.Location.X;
                    }
					
                    milestone.GraphicalProperties.Width = vMilestone.Size.Width;
					milestone.GraphicalProperties.Height = pool.GraphicalProperties.Height;
                    pool.Milestones.Add(milestone);
                }
            }


            //4. Otras formas
            Participant mainParticipant = new Participant();
            // The main participant is added to bpd.Participants before the shape loop, so it is
            // already present when shapes outside every pool are assigned to it below.
            mainParticipant.IsMainParticipant = true;
            bpd.Participants.Add(mainParticipant);

            for (int i = 0; i < this.shapes.Count; i++)
            {
                VisioShape vShape = this.shapes[i];

                //Get the descriptor
                ElementDescriptor descriptor = vShape.GetGraphicalElementDescriptor();

                // A subprocess or ad-hoc subprocess whose descriptor lacks the SubProcessExpanded
                // flag is imported as an abstract task instead.
                if ((descriptor.Options & ElementTypeOptions.SubProcessExpanded) != ElementTypeOptions.SubProcessExpanded)
                {
                    if (descriptor.Type == ElementType.SubProcess || descriptor.Type == ElementType.AdHocSubProcess)
                    {
                        descriptor.Type = ElementType.Task;
                        descriptor.Options = ElementTypeOptions.TaskAbstract;
                    }
                }

                GraphicalElementBase gElement = ElementFactory.GetElementFactory().Create(descriptor);

                //Asignar informacion
                Point location = vShape.Location;
                Size size = vShape.Size;

                // Only activities, groups and annotations take their size from Visio; other
                // elements keep the size the factory gave them, and that size is what the corner
                // calculation below subtracts.
                if ((gElement is Activity) || (gElement is Group) || (gElement is TextAnnotation))
                {
                    gElement.GraphicalProperties.Size = new SizeF(size.Width, size.Height);
                }

                // Converts the Visio center to a top-left corner with a flipped Y: page height
                // 800, shape at (300, 600), size 100 x 40 gives (250, 180).
                gElement.GraphicalProperties.Location = new PointF(
                            location.X - (gElement.GraphicalProperties.Size.Width / 2),
                            this.Size.Height - location.Y - (gElement.GraphicalProperties.Size.Height / 2));

                // The owning pool is found from the element's computed top-left corner, falling
                // back to the main participant when no pool is found there.
                Participant pool = CommandHelper.GetPoolFromLocation(bpd, gElement.GraphicalProperties.Location);
                if (pool == null)
                {
                    pool = BPMN20ModelUtil.GetDiagramMainParticipant(bpd);
                }

                // FlowElement is tested first; groups go to the collaboration's own artifacts
                // rather than to a pool, and any other artifact goes to its pool's process.
                if (gElement is FlowElement)
                {
                    pool.Process.FlowElements.Add(gElement as FlowElement);
                }
                else if (gElement is Group)
                {
                    bpd.Artifacts.Add(gElement as Group);
                }
                else if (gElement is Artifact)
                {
                    pool.Process.Artifacts.Add(gElement as Artifact);
                }

                // Registered by Visio GUID so connectors in step 5 can find this element as an
                // end.
                htElements.Add(vShape.VisioGuid, gElement);

                // Annotations store the shape text as their content; every other element stores it
                // as its name.
                if (gElement is TextAnnotation)
                {
                    TextAnnotation textAnnotation = gElement as TextAnnotation;
                    textAnnotation.Text.Content = vShape.Text;
                }
                else
                {
                    gElement.Name = vShape.Text;
                }
            }
            //5. Conectores
            for (int i = 0; i < this.lines.Count; i++)
            {
                VisioTransition vConn = this.lines[i];
                GraphicalElementBase source = null;
                GraphicalElementBase target = null;

                //Identificar las formas de origen y destino para esta transición
                foreach (Visio.Connect connect in vConn.Shape.Connects)
                {
                    // Each Connect records which end of the connector (begin or end) is glued and
                    // which sheet it is glued to.
                    Visio.VisFromParts fromData = (Visio.VisFromParts)connect.FromPart;
                    Visio.Shape toElement = connect.ToSheet;
                    // Glue may land on a sub-shape of a group; walking ContainingShape upward
                    // reaches the outermost shape, stopping at null or at the sheet whose ID is 0.
                    Visio.Shape container = toElement.ContainingShape;

                    //queremos el objeto de mas nivel q lo contiene
                    while ((container != null) && (container.ID != 0))
                    {
                        toElement = container;
                        container = toElement.ContainingShape;
                    }

                    // Asks for the shape's GUID, creating one when absent, so it can be matched
                    // against the keys stored in steps 1 and 4.
                    string guid = toElement.get_UniqueID((Int16)Visio.VisUniqueIDArgs.visGetOrMakeGUID);

                    // Begin glue becomes the source and end glue the target; glue to shapes not in
                    // htElements leaves that end null.
                    if (fromData == Visio.VisFromParts.visBegin)//BEGIN
                    {
                        if (htElements.ContainsKey(guid)) source = htElements[guid];
                    }
                    else if (fromData == Visio.VisFromParts.visEnd)//END
                    {
                        if (htElements.ContainsKey(guid)) target = htElements[guid];
                    }
                }

                //create descriptor for transition
                ElementDescriptor descriptor = vConn.GetGraphicalElementDescriptor();
                // The connector object is built from the Visio connector's descriptor whether or
                // not its ends were resolved.
                IConnectingObject conn = ElementFactory.GetElementFactory().Create(descriptor) as IConnectingObject;

                // Ends are assigned only when found, so any value the factory set is kept
                // otherwise.
                if (source != null) conn.Source = source;
                if (target != null) conn.Target = target;

                // A connector without a source is not added to any collection and does not appear
                // in the returned model.
                if (conn.Source != null)
                {
                    Participant pool = CommandHelper.GetPoolFromLocation(bpd, conn.Source.GraphicalProperties.Location);
                    if (pool == null)
                    {
                        pool = BPMN20ModelUtil.GetDiagramMainParticipant(bpd);
                    }

                    // Message flows belong to the collaboration; other connectors go to the pool
                    // found at their source's location, or to the main participant when none is
                    // found there.
                    if (conn is MessageFlow)
                    {
                        bpd.MessageFlows.Add(conn as MessageFlow);
                    }
                    else if (conn is FlowElement)
                    {
                        pool.Process.FlowElements.Add(conn as FlowElement);
                    }
                    else if (conn is Artifact)
                    {
                        pool.Process.Artifacts.Add(conn as Artifact);
                    }

                    // The connector's text becomes its name regardless of which collection it
                    // joined.
                    GraphicalElementBase g = conn as GraphicalElementBase;
                    g.Name = vConn.Text;
                }
            }

            return bpd;
        }

        #endregion

        #region Export methods

        /// <summary>
        /// Creates Visio shapes for a whole collaboration in a fixed order: groups, then each
        /// participant's pool, lanes and contents, then message flows last. A connector is glued
        /// only to shapes already recorded in htShapes when it is reached, so message flows,
        /// exported after all participants, can find ends in any pool.
        /// </summary>
        public void BuildVisioDiagram(Collaboration bpd)
        {
            Dictionary<string, VisioShape> htShapes = new Dictionary<string, VisioShape>();

            //Grupos
            List<Group> colGroups = BPMN20ModelUtil.GetGroupsFromArtifacts(bpd.Artifacts);            
            // Groups are created first and recorded by id, so connectors exported later can attach
            // to them.
            this.ExportGroups(colGroups, htShapes);

            //Nadar players
            foreach (Participant pool in bpd.Participants)
            {
                // The main participant gets no pool or lane shapes, but its process elements are
                // still exported below.
                if (!pool.IsMainParticipant)
                {
                    Visio.Master vPool = this.Document.Application.StencilManager.GetVisioMaster(pool);
                    if (vPool != null)
                    {
                        // Converts the model's top-left corner back to a Visio center with a
                        // flipped Y: page height 800, top-left (100, 100), size 600 x 200 gives
                        // (400, 600). Integer casts truncate each term.
                        VisioPool VisioPool = new VisioPool(
                                                            this.document,
                                                            this,
                                                            vPool,
                                                            pool.Name,
                                                            new Point((int)pool.GraphicalProperties.Location.X + (int)(pool.GraphicalProperties.Size.Width / 2),
                                                                this.Size.Height - (int)pool.GraphicalProperties.Location.Y - (int)(pool.GraphicalProperties.Size.Height / 2)),
                                                            new Size((int)pool.GraphicalProperties.Size.Width, (int)pool.GraphicalProperties.Size.Height));

                        // Pool and lane shapes are not put in htShapes, so connectors whose ends
                        // are pools or lanes are created without glue.
                        this.pools.Add(VisioPool);
                    }

                    //Visio Lanes
                    if (pool.Process.LaneSets.Count > 0)
                    {
                        // Only the first lane set of a process is exported.
                        List<Lane> lanes = pool.Process.LaneSets[0].Lanes;
                        foreach (Lane lane in lanes)
                        {
                            Visio.Master vLane = this.Document.Application.StencilManager.GetVisioMaster(lane);
                            if (vLane != null)
                            {
                                VisioLane VisioLane = new VisioLane(
                                                                this.document,
                                                                this,
                                                                vLane,
                                                                lane.Name,
                                                                new Point(
                                                                    (int)lane.GraphicalProperties.Location.X + (int)(lane.GraphicalProperties.Size.Width / 2),
                                                                    this.Size.Height - (int)lane.GraphicalProperties.Location.Y - (int)(lane.GraphicalProperties.Size.Height / 2)),
                                                                new Size((int)lane.GraphicalProperties.Size.Width, (int)lane.GraphicalProperties.Size.Height));

                                this.lanes.Add(VisioLane);
                            }
                        }
                    }
                }

                //Elements in this pool
                foreach (GraphicalElementBase element in pool.Process.GraphicalElements)
                {
                    // Nodes are created in list order; PrireNorArtifact elements are skipped here
                    // but not in the subprocess overload.
                    if (!(element is IConnectingObject) && !(element is PrireNorArtifact))
                    {
                        this.ExportElement(element, htShapes);
                    }

                    // A connector is created when reached in the list, so an end appearing later
                    // in the list or in a later participant is not yet in htShapes and stays
                    // unglued.
                    if (element is IConnectingObject)
                    {
                        this.ExportTransition(element, htShapes);
                    }
                }
            }

            //Flujos de mensajes
            foreach (MessageFlow element in bpd.MessageFlows)
            {
                this.ExportTransition(element, htShapes);
            }

            // The id map only serves this single export; the shape lists keep everything that was
            // created.
            htShapes.Clear();
        }

        /// <summary>
        /// Exports the contents of one subprocess: groups first, then its elements in list order,
        /// with no pool or lane shapes and no PrireNorArtifact exclusion.
        /// </summary>
        public void BuildVisioDiagram(SubProcess subprocess)
        {
            Dictionary<string, VisioShape> htShapes = new Dictionary<string, VisioShape>();

            //Grupos
            List<Group> colGroups = BPMN20ModelUtil.GetGroupsFromArtifacts(subprocess.Artifacts);
            this.ExportGroups(colGroups, htShapes);
       
            //Elements in this pool
            foreach (GraphicalElementBase element in subprocess.GraphicalElements)
            {
                // The same list-order rule applies here: a connector can only be glued to shapes
                // created before it.
                if (!(element is IConnectingObject))
                {
                    this.ExportElement(element, htShapes);
                }

                if (element is IConnectingObject)
                {
                    this.ExportTransition(element, htShapes);
                }
            }

            htShapes.Clear();
        }

        /// <summary>
        /// Same export order as BuildVisioDiagram, except that each pool is created as a plain
        /// VisioShape and put in the shapes list rather than in pools.
        /// </summary>
        public void BuildVisio2010Diagram(Collaboration bpd)
        {
            Dictionary<string, VisioShape> htShapes = new Dictionary<string, VisioShape>();

            //Grupos
            List<Group> colGroups = BPMN20ModelUtil.GetGroupsFromArtifacts(bpd.Artifacts);
            this.ExportGroups(colGroups, htShapes);

            //Nadar players
            foreach (Participant pool in bpd.Participants)
            {
                if (!pool.IsMainParticipant)
                {
                    Visio.Master vPool = this.Document.Application.StencilManager.GetVisioMaster(pool);
                    if (vPool != null)
                    {
                        // The pool is first created at a fixed (500, 500) and then moved once its
                        // size is known from the created shape.
                        VisioShape VisioPool = new VisioShape(
                                                        this.document,
                                                        this,
                                                        vPool,
                                                        pool.Name,
                                                        new Point(500,500),
                                                        new Size((int)pool.GraphicalProperties.Size.Width, (int)pool.GraphicalProperties.Size.Height));
                        // The new X is half the width plus 50 plus the full width plus the model
                        // X: width 600 and model X 20 give 300 + 50 + 600 + 20 = 970. Y uses the
                        // same flip as the other exports.
                        VisioPool.Location = new Point(VisioPool.Size.Width / 2 + 50 + VisioPool.Size.Width + (int)pool.GraphicalProperties.Location.X,
                                                        this.Size.Height - (int)pool.GraphicalProperties.Location.Y - (int)(pool.GraphicalProperties.Size.Height / 2));
                        shapes.Add(VisioPool);
                    }

                    //Visio Lanes
                    if (pool.Process.LaneSets.Count > 0)
                    {
                        List<Lane> lanes = pool.Process.LaneSets[0].Lanes;
                        foreach (Lane lane in lanes)
                        {
                            Visio.Master vLane = this.Document.Application.StencilManager.GetVisioMaster(lane);
                            if (vLane != null)
                            {
                                VisioLane VisioLane = new VisioLane(
                                                                this.document,
                                                                this,
                                                                vLane,
                                                                lane.Name,
                                                                new Point(
                                                                    (int)lane.GraphicalProperties.Location.X + (int)(lane.GraphicalProperties.Size.Width / 2),
                                                                    this.Size.Height - (int)lane.GraphicalProperties.Location.Y - (int)(lane.GraphicalProperties.Size.Height / 2)),
                                                                new Size((int)lane.GraphicalProperties.Size.Width, (int)lane.GraphicalProperties.Size.Height));

                                this.lanes.Add(VisioLane);
                            }
                        }
                    }
                }

                //Elements in this pool
                foreach (GraphicalElementBase element in pool.Process.GraphicalElements)
                {
                    if (!(element is IConnectingObject) && !(element is PrireNorArtifact))
                    {
                        this.ExportElement(element, htShapes);
                    }

                    if (element is IConnectingObject)
                    {
                        this.ExportTransition(element, htShapes);
                    }
                }
            }

            //Flujos de mensajes
            foreach (MessageFlow element in bpd.MessageFlows)
            {
                this.ExportTransition(element, htShapes);
            }

            htShapes.Clear();
        }

        #endregion

        #region Auxiliar methods

        /// <summary>
        /// Resets all lists and the pool correlation; called at the start of
        /// ProcessDiagramForImport.
        /// </summary>
        private void ClearArrays()
        {
            this.pools.Clear();
            this.lanes.Clear();
            this.milestones.Clear();
            this.shapes.Clear();
            this.lines.Clear();
            this.poolCorrelation.Clear();
        }

        /// <summary>
        /// Returns the model Participant of the first Visio pool, in pools order, whose bounds
        /// contain the given shape's location. It reads poolCorrelation, so it can only be used
        /// after GetDiagram step 1 has filled it; it returns null when no pool matches or there are
        /// no pools.
        /// </summary>
        private Participant GetContainerPool(VisioShape swimlane)
        {
            int x, y;
            for (int i = 0; i < this.pools.Count; i++)
            {
                VisioPool pool = this.pools[i];

                // With the flowchart stencil the pool's location is used as the bounding corner
                // with a flipped Y; with any other stencil the corner is the center minus half the
                // size, kept in Visio's own coordinates.
                if (this.document.Application.StencilManager.DefaultVisioStencilName == "Visio Basic Flowchart")
                {
                    x = pool.Location.X;
                    y = this.Size.Height - pool.Location.Y; 
                }
                else
                {
                    x = pool.Location.X - pool.Size.Width / 2;
                    y = pool.Location.Y - pool.Size.Height / 2;
                }
                
                // Bounds are inclusive: a pool centered at (400, 300) of size 600 x 200 gives X
                // 100..700 and Y 200..400, so a lane at (400, 350) matches.
                if ((swimlane.Location.X >= x)
                    && (swimlane.Location.X <= (x + pool.Size.Width))
                    && (swimlane.Location.Y >= y)
                    && (swimlane.Location.Y <= (y + pool.Size.Height)))
                {
                    return this.poolCorrelation[pool.VisioGuid];
                }
            }

            return null;
        }

        /// <summary>
        /// Creates a Visio connector for a model connector, gluing each end to the shape previously
        /// recorded under that end element's id; nothing is created when the stencil has no master
        /// for the element.
        /// </summary>
        private void ExportTransition(GraphicalElementBase element, Dictionary<string, VisioShape> htShapes)
        {
            IConnectingObject conn = element as IConnectingObject;

            Visio.Master master = this.Document.Application.StencilManager.GetVisioMaster(element);
            if (master != null)
            {
                //Encontrar shapes enlazados
                VisioShape source = null;
                if (conn.Source != null)
                {
                    // Ends are looked up by the string form of the element's Id.Id, the same key
                    // ExportElement and ExportGroups store; a missing key leaves that end unglued.
                    if (htShapes.ContainsKey(conn.Source.Id.Id.ToString() + ""))
                    {
                        source = htShapes[conn.Source.Id.Id.ToString()];
                    }
                }

                VisioShape target = null;
                if (conn.Target != null)
                {
                    if (htShapes.ContainsKey(conn.Target.Id.Id.ToString() + ""))
                    {
                        target = htShapes[conn.Target.Id.Id.ToString()];
                    }
                }

                // A null source or target shape is passed through, producing a connector with that
                // end free.
                VisioTransition VisioConn = new VisioTransition(
                                                        this.document,
                                                        this,
                                                        master,
                                                        element.Name,
                                                        source == null ? null : source.Shape,
                                                        target == null ? null : target.Shape);

                this.lines.Add(VisioConn);
            }
        }

        /// <summary>
        /// Creates one Visio shape for a model node at its center point, converted from the model's
        /// top-left corner with a flipped Y, and records it by element id; elements whose type has
        /// no master are skipped entirely.
        /// </summary>
        private void ExportElement(GraphicalElementBase element, Dictionary<string, VisioShape> htShapes)
        {
            Visio.Master master = this.Document.Application.StencilManager.GetVisioMaster(element);
            if (master != null)
            {
                //Dibujar el elemento en el Diagrama Visio
                VisioShape shape = new VisioShape(
                                            this.document,
                                            this,
                                            master,
                                            element.Name,
                                            new Point(
                                                (int)element.GraphicalProperties.Location.X + (int)(element.GraphicalProperties.Size.Width / 2),
                                                this.Size.Height - (int)element.GraphicalProperties.Location.Y - (int)(element.GraphicalProperties.Size.Height / 2)),
                                            new Size((int)element.GraphicalProperties.Size.Width, (int)element.GraphicalProperties.Size.Height));

                // Annotation content is copied into the shape text after the shape is created.
                if (element is TextAnnotation)
                {
                    TextAnnotation textAnnotation = element as TextAnnotation;
                    shape.Text = textAnnotation.Text.Content;
                }

                this.shapes.Add(shape);

                // When two elements share an id, the first shape stays in the map, so connectors
                // glue to that one.
                if (!htShapes.ContainsKey(element.Id.Id.ToString()))
                {
                    htShapes.Add(element.Id.Id.ToString(), shape);
                }
            }
        }

        /// <summary>
        /// Creates Visio shapes for groups using the same placement and id registration as
        /// ExportElement, so connectors can attach to groups too.
        /// </summary>
        private void ExportGroups(List<Group> groups, Dictionary<string, VisioShape> htShapes)
        {
            foreach (GraphicalElementBase element in groups)
            {
                Visio.Master master = this.Document.Application.StencilManager.GetVisioMaster(element);
                if (master != null)
                {
                    //Dibujar el elemento en el Diagrama Visio
                    VisioShape shape = new VisioShape(
                                                this.document,
                                                this,
                                                master,
                                                element.Name,
                                                new Point(
                                                    (int)element.GraphicalProperties.Location.X + (int)(element.GraphicalProperties.Size.Width / 2),
                                                    this.Size.Height - (int)element.GraphicalProperties.Location.Y - (int)(element.GraphicalProperties.Size.Height / 2)),
                                                new Size((int)element.GraphicalProperties.Size.Width, (int)element.GraphicalProperties.Size.Height));

                    // Groups join the shapes list like any other exported node.
                    this.shapes.Add(shape);

                    if (!htShapes.ContainsKey(element.Id.Id.ToString()))
                    {
                        htShapes.Add(element.Id.Id.ToString(), shape);
                    }                    
                }
            }
        } 

        #endregion
    }
}
