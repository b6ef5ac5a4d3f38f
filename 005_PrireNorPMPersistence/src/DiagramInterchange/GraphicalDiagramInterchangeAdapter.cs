/*
 * Converts between the in-memory BPMN collaboration model and BPMN diagram-interchange objects, in
 * both directions. When writing, GenerateInterghangeDiagramDocument walks the participants, lanes,
 * milestones, flow elements (recursing into subprocesses), artifacts and message flows, and turns
 * each one into a shape or an edge on a single plane. SerializeInterchangeDiagramDocument then
 * XML-serializes that diagram into an XmlDocument. When reading,
 * UpdateCollaborationGraphicalProperties matches each shape or edge back to a model element by id
 * and copies bounds, waypoints, label position and font onto it. The _bpmnDiagram field is state
 * shared across these calls: a generate call replaces it, and CreateLabel appends each label style
 * it creates to that diagram.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.BPMNDI;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.Persistence.DiagramInterchange
{
    public class GraphicalDiagramInterchangeAdapter
    {

        #region Member

        /// <summary>
        /// Holds the diagram being built by the current generate call. CreateLabel adds label
        /// styles to its BPMNLabelStyle list, so it must be assigned before any elements are
        /// converted.
        /// </summary>
        private BPMNDiagram _bpmnDiagram = null;

        #endregion

        #region Public methods

        /// <summary>
        /// Serializes the interchange diagram.
        /// </summary>
        /// <param name="Diagram">The diagram.</param>
        /// <returns></returns>
        public XmlDocument SerializeInterchangeDiagramDocument(Collaboration Diagram)
        {
            XmlDocument diagramDocument = new XmlDocument();

            // The serializer writes into an in-memory stream, which is then rewound and read back
            // as text so it can be loaded into the XmlDocument. Without the Seek, the reader would
            // start at the end of the stream, read an empty string, and LoadXml would fail.
            using (MemoryStream oStream = new MemoryStream())
            {
                XmlSerializer oSerializer = new XmlSerializer(typeof(BPMNDiagram));
                oSerializer.Serialize(oStream, GenerateInterghangeDiagramDocument(Diagram));

                oStream.Seek(0, SeekOrigin.Begin);
                using (StreamReader objReader = new StreamReader(oStream))
                {
                    diagramDocument.LoadXml(objReader.ReadToEnd());
                }
            }

            return diagramDocument;
        }

        /// <summary>
        /// Generates the interghange diagram document.
        /// </summary>
        /// <param name="Diagram">The diagram.</param>
        /// <returns></returns>
        public BPMNDiagram GenerateInterghangeDiagramDocument(Collaboration Diagram)
        {
            // With a null collaboration nothing is built, and the method returns whatever the
            // field already holds.
            if (Diagram != null)
            {
                this._bpmnDiagram = new BPMNDiagram();
                this._bpmnDiagram.Name = Diagram.Name;

                // A single plane points to the collaboration through its BpmnId and holds every
                // shape and edge as one flat list.
                BPMNPlane planeMax = new BPMNPlane();
                planeMax.BPMNElement = new XmlQualifiedName(Diagram.BpmnId);
                this._bpmnDiagram.BPMNPlane = planeMax;

                // This runs after _bpmnDiagram has been assigned, so the label styles that
                // CreateLabel makes during the walk are registered on this diagram.
                planeMax.DiagramElement = GetDiagramElements(Diagram.Participants, Diagram);
            }
            return this._bpmnDiagram;
        }

        /// <summary>
        /// Updates the collaboration graphical properties.
        /// </summary>
        /// <param name="bpmnDiagram">The bpmn diagram.</param>
        /// <param name="collaboration">The collaboration.</param>
        public void UpdateCollaborationGraphicalProperties(BPMNDiagram bpmnDiagram, Collaboration collaboration)
        {
            // Each shape or edge is linked to its model element through the name stored in
            // BPMNElement. Diagram elements of any other type leave id empty and are skipped.
            foreach (DiagramElement diagramElement in bpmnDiagram.BPMNPlane.DiagramElement)
            {
                BPMNShape bmpnShape = diagramElement as BPMNShape;
                BPMNEdge bpmnEdge = diagramElement as BPMNEdge;

                string id = string.Empty;

                if (bmpnShape != null)
                {
                    id = bmpnShape.BPMNElement.Name;
                }
                else if (bpmnEdge != null)
                {
                    id = bpmnEdge.BPMNElement.Name;
                }

                if (!string.IsNullOrEmpty(id))
                {
                    // Ids that match no element in the collaboration are ignored, so entries with
                    // no counterpart in the model do not stop the update.
                    GraphicalElementBase element = BPMN20ModelUtil.GetElementRecursive(collaboration, id);

                    if (element != null)
                    {
                        // The diagram's whole label style list is passed so that each label can
                        // resolve its style reference by id.
                        this.UpdateElementGraphicalProperties(bpmnDiagram.BPMNLabelStyle, element, diagramElement);
                    }
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Updates the element graphical properties.
        /// </summary>
        /// <param name="graphicalElement">The graphical element.</param>
        /// <param name="diagramElement">The diagram element.</param>
        private void UpdateElementGraphicalProperties(List<BPMNLabelStyle> bpmnLabelStyles, GraphicalElementBase graphicalElement, DiagramElement diagramElement)
        {
            // Shapes supply position, size and the expanded flag; edges supply waypoints. Both
            // kinds may carry a label, which sets the text position and font.
            BPMNShape bpmnShape = diagramElement as BPMNShape;
            BPMNEdge bpmnEdge = diagramElement as BPMNEdge;

            if (bpmnShape != null)
            {
                // Bounds are stored as double and narrowed to float here, so very large or very
                // precise coordinates lose precision.
                graphicalElement.GraphicalProperties.X = (float)bpmnShape.Bounds.X;
                graphicalElement.GraphicalProperties.Y = (float)bpmnShape.Bounds.Y;
                graphicalElement.GraphicalProperties.Width = (float)bpmnShape.Bounds.Width;
                graphicalElement.GraphicalProperties.Height = (float)bpmnShape.Bounds.Height;
                graphicalElement.GraphicalProperties.Expanded = bpmnShape.IsExpanded;

                if (bpmnShape.BPMNLabel != null)
                {
                    this.UpdateElementTextGraphicalProperties(bpmnLabelStyles, graphicalElement, bpmnShape.BPMNLabel);
                }
            }
            else if (bpmnEdge != null)
            {
                IConnectingObject connector = graphicalElement as IConnectingObject;

                if (connector != null)
                {
                    // AddRange appends to the connector's existing points rather than replacing
                    // them. An edge that maps to an element which is not an IConnectingObject gets
                    // only its label applied.
                    connector.Points.AddRange(this.CreatePoints(bpmnEdge.Waypoint));
                }
                if (bpmnEdge.BPMNLabel != null)
                {
                    this.UpdateElementTextGraphicalProperties(bpmnLabelStyles, graphicalElement, bpmnEdge.BPMNLabel);
                }
            }
        }

        /// <summary>
        /// Creates the points.
        /// </summary>
        /// <param name="BPMNDIPointList">The BPM n di point list.</param>
        /// <returns></returns>
        private List<PointF> CreatePoints(List<PrireNor.PM.BusinessEntities.BPMNDI.Point> BPMNDIPointList)
        {
            List<PointF> pointList = new List<PointF>();

            // Order is preserved and each coordinate is narrowed to float; for example, (10.5, 20)
            // becomes PointF(10.5f, 20f).
            foreach (PrireNor.PM.BusinessEntities.BPMNDI.Point point in BPMNDIPointList)
            {
                pointList.Add(new PointF((float)point.X, (float)point.Y));
            }

            return pointList;
        }

        /// <summary>
        /// Updates the element text graphical properties.
        /// </summary>
        /// <param name="graphicalElement">The graphical element.</param>
        /// <param name="bpmnLabel">The bpmn label.</param>
        private void UpdateElementTextGraphicalProperties(List<BPMNLabelStyle> bpmnLabelStyles, GraphicalElementBase graphicalElement, BPMNLabel bpmnLabel)
        {
            // Text location and size are set only when the label has bounds; the style lookup
            // below does not depend on them.
            Bounds bounds = bpmnLabel.Bounds;

            if (bounds != null)
            {
                graphicalElement.GraphicalProperties.TextLocation = new PointF((float)bounds.X, (float)bounds.Y);
                graphicalElement.GraphicalProperties.TextSize = new SizeF((float)bounds.Width, (float)bounds.Height);
            }

            if (bpmnLabelStyles != null && bpmnLabelStyles.Count > 0 && bpmnLabel.LabelStyle != null
                && !string.IsNullOrEmpty(bpmnLabel.LabelStyle.Name))
            {
                // Picks the first style whose BpmnId equals the name of the label's LabelStyle
                // reference, which is the value CreateLabel writes when generating.
                BPMNLabelStyle bpmnLabelStyle = bpmnLabelStyles.Find(bpmnLabelStyleFound => bpmnLabelStyleFound.BpmnId.Equals(bpmnLabel.LabelStyle.Name));
                if (bpmnLabelStyle != null && bpmnLabelStyle.Font != null)
                {
                    PrireNor.PM.BusinessEntities.BPMNDI.Font font = bpmnLabelStyle.Font;
                    graphicalElement.GraphicalProperties.Formatting.FontName = font.Name;
                    graphicalElement.GraphicalProperties.Formatting.Bold = font.IsBold;
                    graphicalElement.GraphicalProperties.Formatting.Italic = font.IsItalic;
                    // A size of zero or less keeps the element's current font size; for example,
                    // size 0 leaves an existing 10 unchanged, while 12 replaces it.
                    graphicalElement.GraphicalProperties.Formatting.SizeFont = (float)font.Size > 0 ? (float)font.Size : graphicalElement.GraphicalProperties.Formatting.SizeFont;
                    graphicalElement.GraphicalProperties.Formatting.Strikeout = font.IsStrikeThrough;
                    graphicalElement.GraphicalProperties.Formatting.Underline = font.IsUnderline;
                }
            }
        }

        /// <summary>
        /// Gets the diagram elements.
        /// </summary>
        /// <param name="participantList">The participant list.</param>
        /// <param name="collaboration">The collaboration.</param>
        /// <returns></returns>
        private List<DiagramElement> GetDiagramElements(ElementCollection<Participant> participantList, Collaboration collaboration)
        {
            // Output order: for each participant, its shape, then its lanes, milestones, flow
            // elements (depth first) and process artifacts; collaboration artifacts and message
            // flows follow after all participants.
            List<DiagramElement> diagramElementList = new List<DiagramElement>();
            DiagramElement diagramElement;

            //Participants
            foreach (Participant participant in participantList)
            {
                diagramElement = this.GetDiagramElement(participant);

                // When a participant yields no diagram element, none of its lanes, milestones,
                // flow elements or artifacts are added either.
                if (diagramElement != null)
                {
                    //DiagramElements
                    diagramElementList.Add(diagramElement);

                    //Lanes
                    foreach (LaneSet laneSet in participant.Process.LaneSets)
                    {
                        foreach (Lane lane in laneSet.Lanes)
                        {
                            diagramElement = this.GetDiagramElement(lane);

                            if (diagramElement != null)
                            {
                                diagramElementList.Add(diagramElement);
                            }
                        }
                    }

                    //Milestones
                    foreach (Milestone ml in participant.Milestones)
                    {
                        diagramElement = this.GetDiagramElement(ml);

                        if (diagramElement != null)
                        {
                            diagramElementList.Add(diagramElement);
                        }
                    }

                    //FlowElements 
                    this.processFlowElements(participant.Process.FlowElements, diagramElementList);

                    //Artifacts
                    foreach (Artifact artifact in participant.Process.Artifacts)
                    {
                        diagramElement = this.GetDiagramElement(artifact);

                        if (diagramElement != null)
                        {
                            diagramElementList.Add(diagramElement);
                        }
                    }
                }
            }

            //Collaboration Artifacts
            foreach (Artifact artifact in collaboration.Artifacts)
            {
                diagramElement = this.GetDiagramElement(artifact);

                if (diagramElement != null)
                {
                    diagramElementList.Add(diagramElement);
                }
            }

            //Message flows
            foreach (MessageFlow messageFlow in collaboration.MessageFlows)
            {
                diagramElement = this.GetDiagramElement(messageFlow);

                if (diagramElement != null)
                {
                    diagramElementList.Add(diagramElement);
                }
            }

            return diagramElementList;
        }

        /// <summary>
        /// Processes the flow elements.
        /// </summary>
        /// <param name="flowElements">The flow elements.</param>
        /// <param name="diagramElementList">The diagram element list.</param>
        private void processFlowElements(List<FlowElement> flowElements, List<DiagramElement> diagramElementList)
        {
            DiagramElement diagramElement;

            // Each flow element is added before its subprocess contents, so a subprocess shape
            // comes before the shapes inside it, at any depth of nesting.
            foreach (FlowElement flowElement in flowElements)
            {
                diagramElement = this.GetDiagramElement(flowElement);

                if (diagramElement != null)
                {
                    diagramElementList.Add(diagramElement);
                }

                SubProcess subProcess = flowElement as SubProcess;

                if (subProcess != null)
                {
                    if (subProcess.FlowElements != null && subProcess.FlowElements.Count > 0)
                    {
                        this.processFlowElements(subProcess.FlowElements, diagramElementList);
                    }

                    // A subprocess's artifacts are added after all of its nested flow elements.
                    if (subProcess.Artifacts != null && subProcess.Artifacts.Count > 0)
                    {
                        foreach (Artifact artifact in subProcess.Artifacts)
                        {
                            diagramElement = this.GetDiagramElement(artifact);

                            if (diagramElement != null)
                            {
                                diagramElementList.Add(diagramElement);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Gets the diagram element.
        /// </summary>
        /// <param name="graphicalElement">The graphical element.</param>
        /// <returns></returns>
        private DiagramElement GetDiagramElement(GraphicalElementBase graphicalElement)
        {
            DiagramElement diagramElement = null;

            // PrireNorArtifact elements are left out of the diagram, as are null elements.
            if (graphicalElement != null && !(graphicalElement is PrireNorArtifact))
            {
                // Elements that implement IConnectingObject become edges; all other elements
                // become shapes with bounds.
                IConnectingObject connector = graphicalElement as IConnectingObject;

                if (connector != null)
                {
                    BPMNEdge bpmnEdge = new BPMNEdge();
                    bpmnEdge.BPMNElement = new XmlQualifiedName(graphicalElement.BpmnId);
                    // The points are copied, so the fallback below never changes the connector's
                    // own Points list.
                    List<PointF> pointList = new List<PointF>(connector.Points);

                    // A connector with no stored points is drawn as a straight line from the
                    // source center to the target center. With only one end set it gets a single
                    // waypoint, and with neither it gets none.
                    if (pointList.Count == 0)
                    {
                        if (connector.Source != null)
                        {
                            pointList.Add(connector.Source.GraphicalProperties.Center);
                        }

                        if (connector.Target != null)
                        {
                            pointList.Add(connector.Target.GraphicalProperties.Center);
                        }
                    }

                    bpmnEdge.Waypoint = this.CreateWaypoint(pointList);
                    this.GenerateConnectorAssociations(graphicalElement as IConnectingObject, bpmnEdge);

                    // Edges get a label whenever DisplayName is non-null, even if it is empty;
                    // shapes, by contrast, need non-empty label text.
                    if (graphicalElement.DisplayName != null)
                    {
                        bpmnEdge.BPMNLabel = this.CreateLabel(graphicalElement.GraphicalProperties);
                    }

                    diagramElement = bpmnEdge;
                }
                else
                {
                    BPMNShape bpmnShape = new BPMNShape();
                    bpmnShape.BPMNElement = new XmlQualifiedName(graphicalElement.BpmnId);
                    bpmnShape.Bounds = this.CreateBounds(graphicalElement.GraphicalProperties);
                    bpmnShape.IsExpanded = graphicalElement.GraphicalProperties.Expanded;

                    // For a text annotation, non-empty text content replaces DisplayName in the
                    // label test. For example, an annotation with DisplayName null and content
                    // "Note" still gets a label.
                    string label = graphicalElement.DisplayName;
                    TextAnnotation textAnnotation = graphicalElement as TextAnnotation;

                    if (textAnnotation != null && textAnnotation.Text != null && !string.IsNullOrEmpty(textAnnotation.Text.Content))
                    {
                        label = textAnnotation.Text.Content;
                    }

                    // A HeaderArtifact always gets a label, even when it has no text.
                    if (!string.IsNullOrEmpty(label) || graphicalElement is HeaderArtifact)
                    {
                        bpmnShape.BPMNLabel = this.CreateLabel(graphicalElement.GraphicalProperties);
                    }

                    diagramElement = bpmnShape;
                }
            }

            return diagramElement;
        }

        /// <summary>
        /// Generates the connector associations.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <param name="bpmnEdge">The bpmn edge.</param>
        private void GenerateConnectorAssociations(IConnectingObject connector, BPMNEdge bpmnEdge)
        {
            // A null connector does nothing. A missing source or target leaves the matching
            // SourceElement or TargetElement unset.
            if (connector != null)
            {
                if (connector.Source != null)
                {
                    bpmnEdge.SourceElement = new XmlQualifiedName(connector.Source.BpmnId);
                }

                if (connector.Target != null)
                {
                    bpmnEdge.TargetElement = new XmlQualifiedName(connector.Target.BpmnId);
                }
            }
        }

        /// <summary>
        /// Creates the label.
        /// </summary>
        /// <param name="graphicalProperties">The graphical properties.</param>
        /// <returns></returns>
        private BPMNLabel CreateLabel(GraphicalProperties graphicalProperties)
        {
            // The label bounds come from the text location and size, not from the element's own
            // bounds.
            BPMNLabel bpmnLabel = new BPMNLabel();
            bpmnLabel.Bounds = this.CreateBounds(graphicalProperties.TextLocation, graphicalProperties.TextSize);

            // Each label gets a new style object, so n labels add n entries to the diagram's style
            // list even when their fonts are identical.
            BPMNLabelStyle labelFormatting = new BPMNLabelStyle();
            PrireNor.PM.BusinessEntities.BPMNDI.Font bpmnDIFont = new PrireNor.PM.BusinessEntities.BPMNDI.Font();
            // Setting each Specified flag makes XmlSerializer write the attribute even when its
            // value is false or zero; without the flag, that attribute would be left out.
            bpmnDIFont.IsBoldSpecified = true;
            bpmnDIFont.IsBold = graphicalProperties.Formatting.Bold;
            bpmnDIFont.IsItalicSpecified = true;
            bpmnDIFont.IsItalic = graphicalProperties.Formatting.Italic;
            bpmnDIFont.IsStrikeThroughSpecified = true;
            bpmnDIFont.IsStrikeThrough = graphicalProperties.Formatting.Strikeout;
            bpmnDIFont.IsUnderlineSpecified = true;
            bpmnDIFont.IsUnderline = graphicalProperties.Formatting.Underline;
            bpmnDIFont.Name = graphicalProperties.Formatting.FontName;
            bpmnDIFont.SizeSpecified = true;
            bpmnDIFont.Size = graphicalProperties.Formatting.SizeFont;
            labelFormatting.Font = bpmnDIFont;

            // The label refers to its style through the style's BpmnId, which is what
            // UpdateElementTextGraphicalProperties matches on when reading back.
            bpmnLabel.LabelStyle = new XmlQualifiedName(labelFormatting.BpmnId);
            bpmnLabel.BPMNLabelStyle = labelFormatting;
            // When no diagram is being built, the style stays attached to the label only.
            if (this._bpmnDiagram != null)
            {
                this._bpmnDiagram.BPMNLabelStyle.Add(labelFormatting);
            }

            return bpmnLabel;
        }

        /// <summary>
        /// Creates the waypoint.
        /// </summary>
        /// <param name="pointList">The point list.</param>
        /// <returns></returns>
        private List<PrireNor.PM.BusinessEntities.BPMNDI.Point> CreateWaypoint(List<PointF> pointList)
        {
            List<PrireNor.PM.BusinessEntities.BPMNDI.Point> bpmnDIPoints = new List<PrireNor.PM.BusinessEntities.BPMNDI.Point>();
            PrireNor.PM.BusinessEntities.BPMNDI.Point bpmnDIPoint;
            foreach (PointF point in pointList)
            {
                bpmnDIPoint = new PrireNor.PM.BusinessEntities.BPMNDI.Point();
                // Float coordinates are widened to double, so no precision is lost here.
                bpmnDIPoint.X = point.X;
                bpmnDIPoint.Y = point.Y;
                bpmnDIPoints.Add(bpmnDIPoint);
            }
            return bpmnDIPoints;
        }

        /// <summary>
        /// Creates the bounds.
        /// </summary>
        /// <param name="graphicalProperties">The graphical properties.</param>
        /// <returns></returns>
        private Bounds CreateBounds(GraphicalProperties graphicalProperties)
        {
            // Element bounds use the element's position and size, as opposed to the label overload
            // below.
            Bounds bounds = new PrireNor.PM.BusinessEntities.BPMNDI.Bounds();
            bounds.X = graphicalProperties.X;
            bounds.Y = graphicalProperties.Y;
            bounds.Width = graphicalProperties.Width;
            bounds.Height = graphicalProperties.Height;

            return bounds;
        }

        /// <summary>
        /// Creates the bounds.
        /// </summary>
        /// <param name="pointF">The point F.</param>
        /// <param name="sizeF">The size F.</param>
        /// <returns></returns>
        private Bounds CreateBounds(PointF pointF, SizeF sizeF)
        {
            Bounds bounds = new PrireNor.PM.BusinessEntities.BPMNDI.Bounds();

            bounds.X = (double)pointF.X;
            bounds.Y = (double)pointF.Y;
            bounds.Width = (double)sizeF.Width;
            bounds.Height = (double)sizeF.Height;

            return bounds;
        }

        #endregion


    }
}
