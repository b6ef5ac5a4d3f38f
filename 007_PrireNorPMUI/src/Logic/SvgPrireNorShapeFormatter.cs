/*
 * Renders diagram elements as SVG by extending SolidFormatter. WriteElement sends pools, with
 * their milestones and lanes, to dedicated builders that append groups under the root svg node.
 * Every other element goes through internalWriteElement, which registers the element's path
 * definition, shadow and style classes and use nodes. It places the image and wrapped label in a
 * translated group by temporarily swapping document.ContainerNode, then asks AddPrireNorMarker for
 * a marker chosen by the BPMN element type. Markers are "g" nodes built from fixed path strings by
 * createShapeSVG, which translates each path to the element's position plus an offset; several are
 * then shrunk by AdjustMarkerGraphicalProperties. Label text is measured with GDI+ on a 1x1
 * bitmap, wrapped into tspan lines, and clipped by clipPath definitions added under /svg/defs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;

using Crainiate.ERM4;
using Crainiate.ERM4.Svg;
using PrireNor.PM.UI.Shapes20;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.IO;
using System.Diagnostics.Contracts;
using PrireNor.PM.BusinessEntities.BPMN20;
using Image = System.Drawing.Image;
using Port = PrireNor.PM.UI.Shapes20.Port;
using Text = Crainiate.ERM4.Svg.Text;

namespace PrireNor.PM.UI.Logic
{
    /// <summary>
    /// DefinitionId, ClassId and ClipId are inherited members that internalWriteElement reassigns
    /// for each element, so their values only describe the element currently being written. The
    /// marker builders return detached nodes, and the caller decides where to append them.
    /// </summary>
    public class SvgPrireNorShapeFormatter : SolidFormatter
    {
        #region WriteElement
        /// <summary>
        /// Pools bypass internalWriteElement entirely, so a ParticipantShape gets no path
        /// definition, use node or marker. It gets only its outline, header text, and milestone and
        /// lane groups. Each of those builders appends its own text to the root before its group is
        /// appended here, so text nodes come before their outlines in document order.
        /// refreshShapesGradient runs after every element, pools included.
        /// </summary>
        public override void WriteElement(SvgDocument document, Element element)
        {
            if (element is ParticipantShape)
            {
                // The root element must be named svg; pool, milestone and lane groups go straight
                // under it rather than into document.ContainerNode.
                XmlNode svg = document.SelectSingleNode("/svg");
                svg.AppendChild(createPool(document, element));
                ParticipantShape participantShape = (ParticipantShape)element;
                // createPool tests Milestones.Length, so with no milestones this loop adds nothing
                // and the pool draws its full rectangle instead.
                foreach (MilestoneShape milestoneShape in participantShape.Milestones)
                {
                     svg.AppendChild(createMilestone(document, milestoneShape));

                }
                // Lanes come after milestones; createLane likewise switches from a full rectangle
                // to top and bottom lines when the pool has milestones.
                foreach (LaneShape laneShape in participantShape.Lanes)
                {
                    svg.AppendChild(createLane(document, laneShape));
                }

            }
            else
            {
                internalWriteElement(document, element);
                // The header artifact's title, author, version and documentation text is appended
                // directly under the root after the shape's own nodes.
                if (element is HeaderArtifactShape)
                {
                    createHeaderArtifactText(document, element);
                }
            }
            // Only linearGradient nodes lacking an x2 attribute are changed, so repeating this
            // after every element leaves gradients that already have one alone.
            refreshShapesGradient(document);
        }

        /// <summary>
        /// The cast throws InvalidCastException for any element that is not a SolidElement. The
        /// path definition is registered for every element. Shadow, style class, use, image, label
        /// and marker are only produced when the element has a Layer; without one, nothing
        /// references the definition.
        /// </summary>
        private void internalWriteElement(SvgDocument document, Element element)
        {
            SolidElement solid = (SolidElement)element;

            //Create the shape definition path
            Definition definition = new Definition(solid.GetPath());

            //Create style
            Style style = null;

            //Create style
            DefinitionId = document.AddDefinition(definition.ExtractDefinition(), "");
            // The output of this Style's GetStyle is filtered below rather than used directly, so
            // border attributes can be dropped.
            style = new Style(solid);

            if (solid.Layer != null)
            {
                // A shadow needs the element's and the layer's shadow flags plus a drawn
                // background. The GetType comparisons are exact, so plain SolidElement and Port
                // instances are skipped while types derived from them still get shadows.
                if (solid.DrawShadow && solid.DrawBackground && solid.Layer.DrawShadows && solid.GetType() != typeof(SolidElement)
                    && solid.GetType() != typeof(Port))

                {
                    StringBuilder buildShadowFill = new StringBuilder();
                    // The shadow's fill-opacity comes from the element's Opacity scaled by 1/1000
                    // and rounded to two places: Opacity 300 gives 0.3, 1000 gives 1. The layer's
                    // ShadowColor supplies only the colour.
                    double ShadowOpacity = Math.Round(Convert.ToDouble((float)solid.Opacity / (float)1000), 2);

                    buildShadowFill.Append("fill:");
                    buildShadowFill.Append(ColorTranslator.ToHtml(solid.Layer.ShadowColor));
                    buildShadowFill.Append(";fill-opacity:");
                    // double.ToString follows the current culture, which may print 0.3 as "0,3";
                    // replacing commas keeps the CSS number parseable.
                    buildShadowFill.Append(ShadowOpacity.ToString().Replace(",", "."));
                    buildShadowFill.Append(";");


                    // ClassId is reused. The shadow class must be consumed by the AddUse on the
                    // next line before it is overwritten by the element's own class further down.
                    ClassId = document.AddClass(buildShadowFill.ToString(), "");
                    // The shadow is a second use of the same definition. Its id is the element key
                    // plus "Shadow", it is shifted by the layer's ShadowOffset, and it is added
                    // before the element's own use.
                    document.AddUse(solid.Key.ToString() + "Shadow", DefinitionId, ClassId, "", solid.X + element.Layer.ShadowOffset.X, solid.Y + element.Layer.ShadowOffset.Y);
                }

                //Make Linear Gradient text
                string strStyle = style.GetStyle();

                //Extract the indiviual style elements
                StringBuilder buildElementFill = new StringBuilder();
                // Splitting on ';' leaves an empty fragment after a trailing separator. Example:
                // "fill:#FFFFFF;stroke:#000000;stroke-width:1;" with DrawBorder false keeps only
                // "fill:#FFFFFF;". With DrawBorder true, all three parts are rebuilt, each ending
                // in ';', and the empty tail is dropped.
                string[] styles = strStyle.Split(';');
                //Remove border attributes in case user dont want to draw borders.
                foreach (string attString in styles)
                {
                    // Any fragment that contains "stroke" anywhere, such as stroke-width or
                    // stroke-opacity, counts as a border attribute and is dropped unless
                    // DrawBorder is set.
                    if (attString.IndexOf("stroke") == -1 || solid.DrawBorder)
                    {
                        // Blank fragments are skipped so the rebuilt style never contains ";;".
                        if (!String.IsNullOrEmpty(attString.Trim()))
                        {
                            buildElementFill.Append(attString);
                            buildElementFill.Append(";");
                        }
                    }
                }

                //Create a class for this shape style, add linear gradient if needed
                ClassId = document.AddClass(buildElementFill.ToString(), style.LinearGradient);

                //Add the element's use
                document.AddUse(element.Key.ToString(), DefinitionId, ClassId, "", solid.X, solid.Y);

                //Set the document node on the formatter
                ((Formatter)this).SetNode(document.Node);

                //Create image
                if (solid.Image != null || solid.Label != null)
                {
                    // The clip path is built from the shape's own definition at offset 0,0. That
                    // matches the group below, which is translated to the shape's X and Y, so
                    // image and label coordinates inside it are local to the shape.
                    ClipId = document.AddClipPath(DefinitionId, 0, 0);

                    XmlElement groupNode = null;

                    // XmlConvert writes culture-invariant numbers, e.g. X 120.5 and Y 40 produce
                    // "translate(120.5,40)".
                    StringBuilder buildTransformValue = new StringBuilder();
                    buildTransformValue.Append("translate(");
                    buildTransformValue.Append(XmlConvert.ToString(solid.X));
                    buildTransformValue.Append(",");
                    buildTransformValue.Append(XmlConvert.ToString(solid.Y));
                    buildTransformValue.Append(")");

                    // The group id is the element key plus "Container"; the image and label nodes
                    // are placed inside it.
                    groupNode = document.CreateElement("g");
                    groupNode.SetAttribute("id", element.Key + "Container");
                    groupNode.SetAttribute("transform", buildTransformValue.ToString());

                    document.ContainerNode.AppendChild(groupNode);
                    XmlNode lastContainerNode = document.ContainerNode;
                    // AddShapeImage and AddShapeText append to document.ContainerNode, so pointing
                    // it at the group is what puts them under the translate.
                    document.ContainerNode = groupNode;

                    if (solid.Image != null)
                    {
                        AddShapeImage(document, solid, DefinitionId, ClipId);
                    }
                    if (solid.Label != null)
                    {
                        AddShapeText(document, solid, ClipId);
                    }
                    // Restoring the previous container keeps later elements, and this element's
                    // marker, out of this shape's translated group.
                    document.ContainerNode = lastContainerNode;
                }
                //Add Marker
                AddPrireNorMarker(document, element);
            }

        }

        /// <summary>
        /// Builds the image node from the markup ImageRef.ExtractImage produces for the shape. Its
        /// first child's x, y, width, height and id are copied, and the link becomes a base64 PNG
        /// data URI of the bitmap. Each of those attributes must exist on the first child;
        /// otherwise GetNamedItem returns null and reading InnerText throws NullReferenceException.
        /// </summary>
        private void AddShapeImage(SvgDocument document, SolidElement solid, string definitionId, string clipId)
        {
            ImageRef rf = new ImageRef();
            XmlDocumentFragment fragment = null;
            XmlElement nodeImage = null;
            string imgClassId = null;
            string imageId = null;

            rf.SolidElement = solid;

            //Create the image class
            if (solid.Clip)
            {
                StringBuilder buildImageStyle = new StringBuilder();
                // With Clip set, the image is limited to the shape outline; clipId "c7" yields the
                // class text clip-path:url("#c7");. Without Clip, no class is set and the image is
                // not limited by the outline.
                buildImageStyle.Append("clip-path:url(\"#");
                buildImageStyle.Append(clipId);
                buildImageStyle.Append("\");");

                imgClassId = document.AddClass(buildImageStyle.ToString(), "");
            }
            //Get the image svg
            rf.Image = solid.Image;

            //Create the image node

            fragment = document.CreateDocumentFragment();
            // The extracted markup is parsed only so its attributes can be read; the fragment
            // itself is never appended.
            fragment.InnerXml = rf.ExtractImage();
            nodeImage = document.CreateElement("image");

            // The href is placed in the XLink namespace and comes from solid.Image.Bitmap rather
            // than from the extracted markup.
            nodeImage.SetAttribute("href", "http://www.w3.org/1999/xlink", image_href_constructor(solid.Image.Bitmap));
            nodeImage.SetAttribute("x", fragment.FirstChild.Attributes.GetNamedItem("x").InnerText);
            nodeImage.SetAttribute("y", fragment.FirstChild.Attributes.GetNamedItem("y").InnerText);
            nodeImage.SetAttribute("width", fragment.FirstChild.Attributes.GetNamedItem("width").InnerText);
            nodeImage.SetAttribute("height", fragment.FirstChild.Attributes.GetNamedItem("height").InnerText);
            imageId = fragment.FirstChild.Attributes.GetNamedItem("id").InnerText;
            nodeImage.SetAttribute("id", imageId);
            if (solid.Clip)
            {
                nodeImage.SetAttribute("class", imgClassId);
            }
            // At this point ContainerNode is the shape's translated group, set by
            // internalWriteElement.
            document.ContainerNode.AppendChild(nodeImage);
        }
        /// <summary>
        /// Only TextShape and BaseShape elements get text; any other solid produces nothing. A
        /// TextShape uses its label and internal rectangle as they are. A BaseShape needs a
        /// non-blank TextLabel, and its layout depends on its kind. Pools and lanes get a box as
        /// long as their height, ordinary shapes use their internal rectangle, and the isDS_COMP
        /// case places the text below the shape in document coordinates.
        /// </summary>
        private void AddShapeText(SvgDocument document, SolidElement solid, String strClipId)
        {
            TextShape _textShape = solid as TextShape;
            BaseShape _baseShape = solid as BaseShape;
            Text svgText = new Text();
            String elementKey = String.Empty;
            if (_baseShape != null || _textShape != null)
            {

                // isDS_COMP marks a shape whose BPMN element, or the data store it references, has
                // a display name while the shape's own Label text is blank. Its text is then laid
                // out under the shape, left unclipped, and appended to the root instead of the
                // translated group.
                bool isDS_COMP = false;

                if (_textShape != null)
                {
                    svgText.LayoutRectangle = _textShape.InternalRectangle;
                    elementKey = _textShape.Key;
                    svgText.Label = _textShape.Label;
                }
                else if (_baseShape != null)
                {
                    // A null, empty or whitespace-only TextLabel leaves the shape without any text
                    // node.
                    if (_baseShape.TextLabel == null)
                        return;

                    if (String.IsNullOrEmpty(_baseShape.TextLabel.Text))
                        return;
                    if(String.IsNullOrEmpty(_baseShape.TextLabel.Text.Trim()))
                        return;

                    if (_baseShape.BpmnElement != null)
                    {
                        String bpmnElementName = _baseShape.BpmnElement.DisplayName;
                        // For a data store reference, the name comes from the referenced DataStore
                        // when there is one, otherwise from the reference itself.
                        DataStoreReference dataStore = _baseShape.BpmnElement as DataStoreReference;
                        if (dataStore != null && dataStore.DataStore != null)
                        {
                            bpmnElementName = dataStore.DataStore.DisplayName;
                        }
                        if (bpmnElementName != null && solid.Label.Text.Trim().Length == 0)
                        {
                            isDS_COMP = true;
                        }
                    }
                    svgText.Label = _baseShape.TextLabel;
                    //For lanes and pools
                    if (_baseShape is ParticipantShape || _baseShape is LaneShape)
                    {
                        // The box is as wide as the shape is tall, and as high as the label needs
                        // when wrapped to that width. A 200-high lane gives a 200-wide box
                        // starting at the group origin.
                        svgText.LayoutRectangle = new RectangleF(0, 0, _baseShape.Height,
                            stringHeight(svgText.Label.Text, svgText.Label.Font, _baseShape.Height));
                    }
                    else if (!isDS_COMP)
                    {
                        svgText.LayoutRectangle = _baseShape.InternalRectangle;
                    }
                    else
                    {
                        // The box is centred under the shape, 5 below it and twice its width.
                        // Example: Rectangle 100,50,40,30 gives X 80, Y 85 and width 80, spanning
                        // 80 to 160 around the shape's centre at 120; the height is what the label
                        // needs when wrapped at 80.
                        svgText.LayoutRectangle = new RectangleF(
                            _baseShape.Rectangle.X - (_baseShape.Rectangle.Width / 2),
                            _baseShape.Rectangle.Y + _baseShape.Rectangle.Height + 5,
                            _baseShape.Rectangle.Width * 2,
                            stringHeight(svgText.Label.Text, svgText.Label.Font,
                                _baseShape.Rectangle.Width * 2)
                        );
                    }
                    // The key becomes the prefix of the text node id, e.g. key k5 gives id k5Text.
                    elementKey = _baseShape.Key; 
                }

                //Create a style
                Style textStyle = new Style();
                textStyle.ClipPathId = strClipId;
                string linearGradient = null;

                //Draw text
                StringBuilder buildStyle = new StringBuilder();
                // The clip path id is left out for isDS_COMP text because that text lies outside
                // the shape outline and would otherwise be clipped away.
                if (isDS_COMP)
                    buildStyle.Append(svgText.GetStyle());
                else
                    buildStyle.Append(svgText.GetStyle(strClipId));

                // Decoration is appended before the replacement below, which turns every
                // occurrence of "color" into "fill" (e.g. "color:#000000" becomes "fill:#000000")
                // because SVG text is coloured through fill.
                textDecorationForTextStyleBuilderSVG(buildStyle, svgText.Label.Underline, svgText.Label.Strikeout);
                buildStyle = buildStyle.Replace("color", "fill");

                //Add a class
                linearGradient = document.AddClass(buildStyle.ToString(), "");


                //Add the text
                XmlDocumentFragment fgmTexto = null;
                fgmTexto = document.CreateDocumentFragment();
                // Coordinates 0,0 are passed because ordinary labels live in the group already
                // translated to the shape; isDS_COMP text carries document coordinates in its
                // layout rectangle instead.
                fgmTexto.InnerXml = svgText.ExtractText(0, 0, elementKey + "Text");
                //attribute class
                fgmTexto.FirstChild.Attributes.GetNamedItem("class").InnerText = linearGradient;
                // For a TextShape, the outline use is removed so only the text remains. The id
                // "k12Text" is cut at its last "Text" to "k12", and a use with that id directly
                // under the svg root is deleted if present. A key that itself contains "Text",
                // such as "TextBoxText", is cut only at the final occurrence, leaving "TextBox".
                if (_textShape != null)
                {
                    string idText = fgmTexto.FirstChild.Attributes.GetNamedItem("id").InnerText;
                    int outTextIndex = idText.LastIndexOf("Text");
                    if (outTextIndex > -1)
                    {
                        idText = idText.Remove(outTextIndex);

                        XmlNode lineLabelsNode = document.SelectSingleNode("svg/use[@id='" + idText + "']");
                        if (lineLabelsNode != null)
                        {
                            lineLabelsNode.ParentNode.RemoveChild(lineLabelsNode);
                        }
                    }
                }

                // isDS_COMP text goes under the root, whose coordinates match the absolute
                // rectangle computed above; all other text goes into the translated container
                // group.
                if (isDS_COMP)
                {
                    XmlNode rootPneNode = document.SelectSingleNode("/svg");
                    if (rootPneNode != null)
                    {
                        rootPneNode.AppendChild(fgmTexto);
                    }
                }
                else
                {
                    document.ContainerNode.AppendChild(fgmTexto);
                }
            }
        }

        /// <summary>
        /// Markers are appended straight to the root, not into the translated group, so every
        /// builder positions its paths itself from the element's coordinates. Only BaseShape
        /// elements get markers, BpmnElement must be non-null, and element types missing from the
        /// switch get no marker. Activities get their loop marker before their type marker.
        /// </summary>
        private void AddPrireNorMarker(SvgDocument document, Element element)
        {
            XmlNode rootPneNode = document.SelectSingleNode("/svg");

            BaseShape shape = element as BaseShape;

            if (shape != null)
            {
                //Shape Loop Marker
                if (element is ActivityShape)
                {
                    ActivityShape activity = (ActivityShape)element;
                    // The loop marker is positioned from the shape's LoopMarker point, and its
                    // paths are appended to the root as they are built.
                    createLoopTypeSVG(document, element, activity.LoopMarker.X, activity.LoopMarker.Y, rootPneNode);
                }

                //Element Marker
                switch ((shape.BpmnElement).ElementType)
                {
                    case BusinessEntities.BPMN20.ElementType.AbstractTask:
                        // A plain task shows the compensation marker only when flagged for
                        // compensation. Passing true moves the marker to the CompensationMarker
                        // point and thickens its lines.
                        if (element is TaskShape)
                        {
                            TaskShape task = (TaskShape)element;
                            if (task.IsForCompensation)
                            {
                                rootPneNode.AppendChild(createCompensateSVG(document, element, true));
                            }
                        }
                        break;

                    case BusinessEntities.BPMN20.ElementType.UserTask:
                        rootPneNode.AppendChild(createUserTaskSVG(document, element));
                        break;
                    case BusinessEntities.BPMN20.ElementType.ServiceTask:
                        rootPneNode.AppendChild(createServiceTaskSVG(document, element));
                        break;
                    case BusinessEntities.BPMN20.ElementType.ReceiveTask:
                        rootPneNode.AppendChild(createReceiveTaskSVG(document, element));
                        break;
                    case BusinessEntities.BPMN20.ElementType.SendTask:
                        rootPneNode.AppendChild(createSendTaskSVG(document, element));
                        break;
                    case BusinessEntities.BPMN20.ElementType.ScriptTask:
                        rootPneNode.AppendChild(createScriptTaskSVG(document, element));
                        break;
                    case BusinessEntities.BPMN20.ElementType.ManualTask:
                        rootPneNode.AppendChild(createManualTaskSVG(document, element));
                        break;
                    case BusinessEntities.BPMN20.ElementType.BusinessRuleTask:
                        rootPneNode.AppendChild(createBusinessRuleTaskSVG(document, element));
                        break;

                    case BusinessEntities.BPMN20.ElementType.ExpandedSubprocess:
                        rootPneNode.AppendChild(createSubprocessSVG(document, element));
                        break;

                    case BusinessEntities.BPMN20.ElementType.SubProcessCollapsed:
                        rootPneNode.AppendChild(createEmbedSubprocessSVG(document, element));
                        // A collapsed subprocess whose BPMN element is a Transaction also gets an
                        // outer rounded rectangle.
                        setIsTransactionForSubProcess(document, rootPneNode, (BaseShape)element);
                        break;

                    case BusinessEntities.BPMN20.ElementType.ExclusiveGateway:
                        // Both casts are direct, so this element type on anything other than a
                        // GatewayShape holding an ExclusiveGateway throws. With MarkerVisible
                        // false, the gateway gets no marker.
                        ExclusiveGateway auxGateway = (ExclusiveGateway)((GatewayShape)element).BpmnElement;
                        if (auxGateway.MarkerVisible)
                        {
                            rootPneNode.AppendChild(createDataBasedGatewaySVG(document, element));
                        }
                        break;
                    // Both event-based element types share one builder, which decides internally
                    // whether to draw the inner circle.
                    case BusinessEntities.BPMN20.ElementType.EventBasedGatewayExclusive:
                    case BusinessEntities.BPMN20.ElementType.EventBasedGateway:
                        rootPneNode.AppendChild(createEventBasedGatewaySVG(document, element));
                        break;
                    case BusinessEntities.BPMN20.ElementType.InclusiveGateway:
                        rootPneNode.AppendChild(createInclusiveGatewaySVG(document, element));
                        break;
                    case BusinessEntities.BPMN20.ElementType.ComplexGateway:
                        rootPneNode.AppendChild(createComplexGatewaySVG(document, element));
                        break;
                    case BusinessEntities.BPMN20.ElementType.EventBasedGatewayParallel:
                        rootPneNode.AppendChild(createParallelEventBasedGatewaySVG(document, element));
                        break;
                    case BusinessEntities.BPMN20.ElementType.ParallelGateway:
                        // The 4.5 and 3.5 offsets are the same ones
                        // createParallelEventBasedGatewaySVG uses for its cross.
                        rootPneNode.AppendChild(createParallelMarkerSVG(document, element, 4.5, 3.5));
                        break;

                    case BusinessEntities.BPMN20.ElementType.MessageStart:
                    case BusinessEntities.BPMN20.ElementType.MessageIntermediate:
                    case BusinessEntities.BPMN20.ElementType.MessageEnd:
                        rootPneNode.AppendChild(createMessageSVG(document, element));
                        break;


                    case BusinessEntities.BPMN20.ElementType.TimerStart:
                    case BusinessEntities.BPMN20.ElementType.TimerIntermediate:
                        // Timer start and intermediate events share this marker; subprocesses with
                        // a timer trigger reuse it too.
                        rootPneNode.AppendChild(createTimerSVG(document, element));
                        break;

                    case BusinessEntities.BPMN20.ElementType.ConditionalIntermediate:
                    case BusinessEntities.BPMN20.ElementType.ConditionalStart:
                        rootPneNode.AppendChild(createConditionalSVG(document, element));
                        break;

                    case BusinessEntities.BPMN20.ElementType.MultipleIntermediate:
                    case BusinessEntities.BPMN20.ElementType.MultipleStart:
                        rootPneNode.AppendChild(createMultipleSVG(document, element));
                        break;

                    case BusinessEntities.BPMN20.ElementType.ErrorEnd:
                    case BusinessEntities.BPMN20.ElementType.ErrorStart:
                        // Error start events reuse the error end marker; the fill differs only
                        // through createShapeSVG's check for EndEvent.
                        rootPneNode.AppendChild(createErrorEndSVG(document, element));
                        break;

                    case BusinessEntities.BPMN20.ElementType.CancelEnd:
                        rootPneNode.AppendChild(createCancelEndSVG(document, element));
                        break;
                    case BusinessEntities.BPMN20.ElementType.TerminateEnd:
                        rootPneNode.AppendChild(createTerminateEndSVG(document, element));
                        break;

                    case BusinessEntities.BPMN20.ElementType.CompensationIntermediate:
                    case BusinessEntities.BPMN20.ElementType.CompensationEnd:
                        // Events use the default compensation placement (offset -1,-1, 1-pixel
                        // stroke), unlike the task case above.
                        rootPneNode.AppendChild(createCompensateSVG(document, element));
                        break;

                    case BusinessEntities.BPMN20.ElementType.LinkIntermediate:
                        rootPneNode.AppendChild(createLinkSVG(document, element));
                        break;

                    case BusinessEntities.BPMN20.ElementType.SignalEnd:
                    case BusinessEntities.BPMN20.ElementType.SignalStart:
                    case BusinessEntities.BPMN20.ElementType.SignalIntermediate:
                        rootPneNode.AppendChild(createSignalSVG(document, element));
                        break;

                    case BusinessEntities.BPMN20.ElementType.EscalationIntermediate:
                    case BusinessEntities.BPMN20.ElementType.EscalationEnd:
                    case BusinessEntities.BPMN20.ElementType.EscalationStart:
                        rootPneNode.AppendChild(createEscalationSVG(document, element));
                        break;

                    case BusinessEntities.BPMN20.ElementType.ParallelMultipleIntermediate:
                    case BusinessEntities.BPMN20.ElementType.ParallelMultipleStart:
                        rootPneNode.AppendChild(createParallelMultipleSVG(document, element));
                        break;

                    case BusinessEntities.BPMN20.ElementType.DataStoreReference:
                        // Data store references get two stacked curves, drawn by
                        // createDataStoreSVG.
                        rootPneNode.AppendChild(createDataStoreSVG(document, element));
                        break;
                }
            }
        }
        #endregion

        #region Events sub processes
        /// <summary>
        /// Applies only to collapsed subprocesses triggered by an event. The transform
        /// "translate(0.3X,0.3Y) scale(0.7)" maps a child point p to 0.7p + 0.3X, which keeps X
        /// fixed while shrinking everything towards it. With X 100, a point at 100 stays at 70 + 30
        /// = 100 and one at 130 moves to 121. This holds while GraphicalProperties.X equals the X
        /// createShapeSVG used to translate the children.
        /// </summary>
        private void adjustEventSubProcessMarker(SvgDocument document, Element element, XmlNode groupNode, ref Color borderColorShape)
        {
            if (element is SubProcessShape)
            {
                SubProcessShape _shape = (SubProcessShape)element;
                SubProcess _subProcess = _shape.BpmnElement as SubProcess;
                if (_subProcess != null)
                {
                    if (!_shape.Expanded && _subProcess.TriggeredByEvent)
                    {
                        XmlAttribute transformAttrMarker = document.CreateAttribute("transform");
                        float adjustX = _shape.GraphicalProperties.X * 0.3f;
                        float adjustY = _shape.GraphicalProperties.Y * 0.3f;
                        transformAttrMarker.Value = "translate (" + adjustX.ToString().Replace(',', '.') + ","
                                                                + adjustY.ToString().Replace(',', '.') + ")"
                                                                + " scale(0.7)";
                        groupNode.Attributes.Append(transformAttrMarker);
                        // The ref colour becomes the subprocess's EventSubProcessMarker colour.
                        // Only the circle added here uses it; the marker paths were already built
                        // with the element's border colour.
                        borderColorShape = _shape.EventSubProcessMarker.BorderColor;
                        // The circle (radius 12, centred 15 right of and below the origin) is
                        // inserted before the first child so it precedes the marker paths. An
                        // empty group, from a trigger type with no marker, gets no circle.
                        if (groupNode.ChildNodes != null && groupNode.ChildNodes.Count > 0)
                        {
                            groupNode.InsertBefore(createCircleSVG(document, element,
                                _shape.GraphicalProperties.X + 15f,
                                _shape.GraphicalProperties.Y + 15f,
                                12,
                                borderColorShape,
                                Color.Transparent), groupNode.FirstChild);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Only ConnectingEventShape elements get this; for others, the group and colour are left
        /// unchanged. The transform maps a child point p to 0.7p + 0.3X − 10; with X 100, the ring
        /// centre at 115 lands at 80.5 + 30 − 10 = 100.5. Two concentric circles of radius 15 and
        /// 11 are appended before the caller adds its marker paths, so the marker follows them in
        /// the group.
        /// </summary>
        private void createConnectingEventShapeDetailMarker(SvgDocument document, Element element, XmlNode groupNode, ref Color borderColorShape)
        {
            if (element is ConnectingEventShape)
            {
                ConnectingEventShape _shape = (ConnectingEventShape)element;
                XmlAttribute transformAttrMarker = document.CreateAttribute("transform");
                float adjustX = _shape.GraphicalProperties.X * 0.3f - 10;
                float adjustY = _shape.GraphicalProperties.Y * 0.3f - 10;
                transformAttrMarker.Value = "translate (" + adjustX.ToString().Replace(',', '.') + ","
                                                        + adjustY.ToString().Replace(',', '.') + ")"
                                                        + " scale(0.7)";
                groupNode.Attributes.Append(transformAttrMarker);
                // The caller's colour is replaced by the EventDetailMarker border colour, so the
                // marker paths drawn afterwards match the rings.
                borderColorShape = _shape.EventDetailMarker.BorderColor;
                groupNode.AppendChild(createCircleSVG(document, element,
                    _shape.GraphicalProperties.X + 15f,
                    _shape.GraphicalProperties.Y + 15f,
                    15,
                    borderColorShape,
                    _shape.EventDetailMarker.BackColor
                    ));
                groupNode.AppendChild(createCircleSVG(document, element,
                    _shape.GraphicalProperties.X + 15f,
                    _shape.GraphicalProperties.Y + 15f,
                    11,
                    borderColorShape,
                    _shape.EventDetailMarker.BackColor
                    ));
            }
        }
        #endregion Event sub processes

        #region BPMN Events

        /// <summary>
        /// Event markers share one pattern: a group, then the optional ring and stroke colour for
        /// connecting events, then fixed paths nudged by small offsets. createShapeSVG decides fill
        /// from the BPMN type, so for BaseShape elements, intermediate throw and end events get
        /// filled markers while the rest are outlined.
        /// </summary>
        public XmlNode createSignalSVG(SvgDocument document, Element element)
        {
            Color bordercolorShape = element.BorderColor;
            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            //Configure event based on type of event
            createConnectingEventShapeDetailMarker(document, element, groupNode, ref bordercolorShape);

            // The -1.5,-1 offsets shift the triangle relative to the element's position, before
            // any group transform applies.
            string pathShape = "M 10.001963,21.551521 16.431796,7.530912 22.861629,21.551521 z";

            groupNode.AppendChild(createShapeSVG(document, element, pathShape, -1.5, -1, bordercolorShape));

            return groupNode;
        }

        /// <summary>
        /// Creates an SVG for message types in events.
        /// </summary>
        /// <param name="document">Svg Document.</param>
        /// <param name="element">Element to which is made reference as event.</param>
        /// <returns>SVG XML node with the definition of the marker.</returns>
        public XmlNode createMessageSVG(SvgDocument document, Element element)
        {
            Color bordercolorShape = element.BorderColor;
            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            //Configure event based on type of event
            createConnectingEventShapeDetailMarker(document, element, groupNode, ref bordercolorShape);

            // Both paths use the same offsets and colour so the two parts stay aligned.
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 8.2158981,12.44259 7.8586849,6.161924 7.858685,-6.161924 0,9.198234 -15.7173699,0 z",
                -1, 0, bordercolorShape));

            //Create upper mark
            string pathShape = "M 9.0196272,9.67419 16.074583,15.657507 23.040236,9.67419 z";
            groupNode.AppendChild(createShapeSVG(document, element, pathShape, -1, 0, bordercolorShape));

            return groupNode;
        }


        /// <summary>
        /// Unlike the other event markers, no ring is added, and the stroke always uses the
        /// element's own border colour.
        /// </summary>
        private XmlNode createLinkSVG(SvgDocument document, Element element)
        {
            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            string pathShape = "m 8.3945046,11.906771 7.8586854,0 0,-3.03631 6.608439,6.965653 -6.608439,6.965652 0,-2.947007 -7.8586854,0 z";
            groupNode.AppendChild(createShapeSVG(document, element, pathShape, 0, -1));

            return groupNode;
        }

        public XmlNode createMultipleSVG(SvgDocument document, Element element)
        {
            Color bordercolorShape = element.BorderColor;
            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);
            //Configure event based on type of event
            createConnectingEventShapeDetailMarker(document, element, groupNode, ref bordercolorShape);

            //Create Middle Multiple marker
            string pathShape = "m 7.7693819,14.585868 8.3945041,-7.590775 8.483808,7.590775 -3.929342,8.394505 -9.019628,0 z";
            
            // The single path sits at offsets -1,-0.5, in the ring colour when a ring was added.
            groupNode.AppendChild(createShapeSVG(document, element, pathShape, -1, -0.5, bordercolorShape));
            
            return groupNode;

        }
        public XmlNode createCompensateSVG(SvgDocument document, Element element)
        {
            // Default for events: the marker keeps the fixed -1,-1 offsets and a 1-pixel stroke.
            return createCompensateSVG(document, element, false);
        }
        /// <summary>
        /// For a compensation task, the offsets come from the CompensationMarker point: a marker at
        /// 60,80 gives 52,72.5, to which createShapeSVG still adds the element's X and Y. The
        /// stroke widens to 2. Non-activity shapes keep -1,-1 even with the flag set. Both paths
        /// pass forceShapeFill false, so fill still follows the BPMN type.
        /// </summary>
        public XmlNode createCompensateSVG(SvgDocument document, Element element, bool forTaskWithCompensate)
        {
            double adjustX = -1;
            double adjustY = -1;
            int borderWidth = 1;
            if (forTaskWithCompensate)
            {
                ActivityShape _activityShape = element as ActivityShape;
                if (_activityShape != null)
                {
                    adjustX = _activityShape.CompensationMarker.X - 8;
                    adjustY = _activityShape.CompensationMarker.Y - 7.5f;
                }
                borderWidth = 2;
            }
            Color bordercolorShape = element.BorderColor;
            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);
            //Configure event based on type of event
            createConnectingEventShapeDetailMarker(document, element, groupNode, ref bordercolorShape);

            string pathShape = "m 8.8410208,15.74681 5.9833172,-5.358194 0,10.805692 -5.9833172,-5.447498";
            groupNode.AppendChild(createShapeSVG(document, element, pathShape, adjustX, adjustY, false, borderWidth, bordercolorShape));
            //Create second path
            string pathShape2 = "m 16.878312,15.74681 5.894014,-5.358194 0,10.805692 z";
            groupNode.AppendChild(createShapeSVG(document, element, pathShape2, adjustX, adjustY, false, borderWidth, bordercolorShape));
            return groupNode;
        }
        public XmlNode createErrorEndSVG(SvgDocument document, Element element)
        {
            Color bordercolorShape = element.BorderColor;
            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            //Configure event based on type of event
            createConnectingEventShapeDetailMarker(document, element, groupNode, ref bordercolorShape);

            //Create Error Marker
            string pathShape
                = "M 8.4838078,22.980373 12.591757,8.959764 20.450442,15.657507 24.469088,8.959764 20.450442,22.980373 12.591757,15.657507 z";
            // Also used for error start events and for subprocesses triggered by an error
            // definition.
            groupNode.AppendChild(createShapeSVG(document, element, pathShape, -1, -1, bordercolorShape));

            return groupNode;
        }

        public XmlNode createCancelEndSVG(SvgDocument document, Element element)
        {
            Color bordercolorShape = element.BorderColor;
            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            //Configure event based on type of event
            createConnectingEventShapeDetailMarker(document, element, groupNode, ref bordercolorShape);

            //Create Error Marker
            string pathShape = "m 9.5554467,12.44259 3.4828263,-3.482826 3.57213,3.482826 3.482826,-3.482826 3.393523,3.482826 -3.393523,3.57213 3.393523,3.482826 -3.393523,3.482827 -3.482826,-3.482827 -3.57213,3.482827 -3.4828263,-3.482827 3.4828263,-3.482826 z";
            // Shared with subprocesses triggered by a cancel definition.
            groupNode.AppendChild(createShapeSVG(document, element, pathShape, -1, -1, bordercolorShape));

            return groupNode;
        }

        /// <summary>
        /// No ring or recolouring, even for connecting events. The circle is offset by -1.2 on both
        /// axes and, being an end event on a BaseShape, is filled.
        /// </summary>
        private XmlNode createTerminateEndSVG(SvgDocument document, Element element)
        {
            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            //Configure event based on type of event
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 25.183514,16.014719 a 8.8410206,8.8410206 0 1 1 -17.6820415,0 8.8410206,8.8410206 0 1 1 17.6820415,0 z",
                -1.2, -1.2));

            return groupNode;
        }

        /// <summary>
        /// Every path, the circle and each tick, shares the same -1,-0.5 offsets so they stay
        /// aligned with each other.
        /// </summary>
        public XmlNode createTimerSVG(SvgDocument document, Element element)
        {
            double adjustX = -1;
            double adjustY = -0.5;

            Color bordercolorShape = element.BorderColor;
            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            //Configure event based on type of event
            createConnectingEventShapeDetailMarker(document, element, groupNode, ref bordercolorShape);


            groupNode.AppendChild(createShapeSVG(document, element,
                "m 24.647694,15.612856 a 8.5284595,8.5284595 0 1 1 -17.0569195,0 8.5284595,8.5284595 0 1 1 17.0569195,0 z",
                adjustX, adjustY, bordercolorShape));

            //Table segments
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 19.468106,10.031403 -3.482826,5.626104 8.573111,0",
                adjustX, adjustY, bordercolorShape));
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 15.98528,7.084396 0,2.947007",
                adjustX, adjustY, bordercolorShape));
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 15.98528,24.141315 0,-2.857704",
                adjustX, adjustY, bordercolorShape));
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 7.5907754,15.657507 2.5897936,0",
                adjustX, adjustY, bordercolorShape));
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 11.609421,22.712463 1.428852,-2.053974",
                adjustX, adjustY, bordercolorShape));
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 11.609421,8.669529 1.428852,1.986997",
                adjustX, adjustY, bordercolorShape));
            groupNode.AppendChild(createShapeSVG(document, element,
                "M 19.736016,9.663027 20.450442,8.669529",
                adjustX, adjustY, bordercolorShape));
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 9.0196272,11.549558 1.9423458,1.138616",
                adjustX, adjustY, bordercolorShape));
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 23.263494,11.549558 -2.210255,1.138616",
                adjustX, adjustY, bordercolorShape));
            groupNode.AppendChild(createShapeSVG(document, element,
                "M 9.0196272,20.524534 11.208579,18.770719",
                adjustX, adjustY, bordercolorShape));
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 18.709029,20.524534 1.741413,2.382309",
                adjustX, adjustY, bordercolorShape));
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 21.053239,18.770719 2.210255,1.753815",
                adjustX, adjustY, bordercolorShape));

            return groupNode;
        }

        /// <summary>
        /// All five paths share the same offsets; the outer rectangle is drawn last.
        /// </summary>
        public XmlNode createConditionalSVG(SvgDocument document, Element element)
        {
            double adjustX = -1;
            double adjustY = -0.5;

            Color bordercolorShape = element.BorderColor;
            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            //Configure event based on type of event
            createConnectingEventShapeDetailMarker(document, element, groupNode, ref bordercolorShape);

            groupNode.AppendChild(createShapeSVG(document, element,
                "m 11.698724,10.656526 8.215899,0",
                adjustX, adjustY, bordercolorShape));

            groupNode.AppendChild(createShapeSVG(document, element,
                "m 19.914623,17.890088 -8.215899,0",
                adjustX, adjustY, bordercolorShape));
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 19.914623,21.462218 -8.215899,0",
                adjustX, adjustY, bordercolorShape));
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 11.698724,13.960746 8.215899,0",
                adjustX, adjustY, bordercolorShape));
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 8.8410208,7.888125 14.0206082,0 0,15.895977 -14.0206082,0 z",
                adjustX, adjustY, bordercolorShape));
            return groupNode;
        }
        /// <summary>
        /// The arrow path uses a larger coordinate scale than the others, so it is shrunk to 0.38
        /// by AdjustMarkerGraphicalProperties with offsets 52.5,28. Composed with createShapeSVG's
        /// translate, a path x of p ends at X + 0.38p − 52.5, so the leftmost 155.71 lands about
        /// 6.67 right of X. An element that is neither a BaseShape nor a ConnectingEventShape gets
        /// an empty group.
        /// </summary>
        public XmlNode createEscalationSVG(SvgDocument document, Element element)
        {
            double adjustX = 0;
            double adjustY = 0;
            Color bordercolorShape = element.BorderColor;
            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            //Configure event based on type of event
            createConnectingEventShapeDetailMarker(document, element, groupNode, ref bordercolorShape);

            XmlNode escalationNode = createShapeSVG(document, element,
                "M 155.71429,131.29075 177.5,88.790753 l 21.78571,42.499997 -21.78571,-22.5 -21.78571,22.5",
                adjustX, adjustY,false, 2 , bordercolorShape);

            //The standard escalation marker is different for a gateway or for a task or for events.
            BaseShape baseShapeElement = element as BaseShape;
            adjustX = 52.5;
            adjustY = 28;
            if (baseShapeElement != null)
            {
                // For a BaseShape, the scaling goes on the whole group, which holds no ring here.
                groupNode.AppendChild(escalationNode);
                //Adjust graphical properties
                AdjustMarkerGraphicalProperties(document, baseShapeElement.BpmnElement, groupNode, adjustX, adjustY, .38f);

            }
            else
            {
                ConnectingEventShape eventShapeElement = element as ConnectingEventShape;
                if (eventShapeElement != null)
                {
                    // For a connecting event, the arrow is wrapped in its own group so the scaling
                    // does not also shrink the rings already in the outer group. The BPMN event
                    // supplies the position.
                    XmlNode auxMarkerNode = document.CreateNode(XmlNodeType.Element, "g", null);
                    auxMarkerNode.AppendChild(escalationNode);
                    groupNode.AppendChild(auxMarkerNode);
                    AdjustMarkerGraphicalProperties(document, eventShapeElement.BpmnEvent, auxMarkerNode, adjustX, adjustY, .38f);
                }
            }
            return groupNode;
        }
        public XmlNode createParallelMultipleSVG(SvgDocument document, Element element)
        {
            double adjustX = -.5;
            double adjustY = -2;
            Color bordercolorShape = element.BorderColor;
            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);
            //Configure event based on type of event
            createConnectingEventShapeDetailMarker(document, element, groupNode, ref bordercolorShape);


            // The parallel cross is reused with this event's offsets and the ring colour.
            groupNode.AppendChild(createParallelMarkerSVG(document, element, adjustX, adjustY, bordercolorShape));

            return groupNode;
        }
        #endregion BPMN Events

        #region BPMN Gateways

        /// <summary>
        /// Builds on the parallel cross group and adds the outer circle to it at slightly different
        /// offsets, 3.8,4.3.
        /// </summary>
        private XmlNode createParallelEventBasedGatewaySVG(SvgDocument document, Element element)
        {
            //Create parallel marker svg
            double adjustX = 4.5;
            double adjustY = 3.5;

            double stepAdjustX = 3.8;
            double stepAdjustY = 4.3;

            XmlNode groupNode = createParallelMarkerSVG(document, element, adjustX, adjustY);

            groupNode.AppendChild(createShapeSVG(document, element,
                "m 28.041218,15.523552 a 12.011286,12.011286 0 1 1 -24.0225718,0 12.011286,12.011286 0 1 1 24.0225718,0 z",
                stepAdjustX, stepAdjustY));


            return groupNode;
        }

        private XmlNode createParallelMarkerSVG(SvgDocument document, Element element, double adjustX, double adjustY)
        {
            // Defaults the stroke to the element's border colour.
            return createParallelMarkerSVG(document, element, adjustX, adjustY, element.BorderColor);
        }
        private XmlNode createParallelMarkerSVG(SvgDocument document, Element element, double adjustX, double adjustY, Color borderColor)
        {
            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            //Create the shape outline
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 13.663396,7.530912 3.929342,0 0,7.054956 7.054956,0 0,4.018646 -7.054956,0 0,7.054956 -3.929342,0 0,-7.054956 -6.965653,0 0,-4.018646 6.965653,0 z",
                adjustX, adjustY, borderColor));


            return groupNode;
        }
        /// <summary>
        /// Outline circle only; InclusiveGateway is not among the types createShapeSVG fills.
        /// </summary>
        private XmlNode createInclusiveGatewaySVG(SvgDocument document, Element element)
        {
            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            //Cretate the shape outline
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 26.701669,15.746811 a 11.430815,11.430815 0 1 1 -22.8616297,0 11.430815,11.430815 0 1 1 22.8616297,0 z",
                4.5, 4));

            return groupNode;
        }
        /// <summary>
        /// All three paths use offsets 4.5,4. ComplexGateway is in createShapeSVG's fill list, so
        /// they are filled with the border colour.
        /// </summary>
        private XmlNode createComplexGatewaySVG(SvgDocument document, Element element)
        {
            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            //Create vertical path
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 14.288518,6.459273 3.036311,0 0,8.930324 8.037291,0 0,3.214917 -8.037291,0 0,7.947988 -3.036311,0 0,-7.947988 -9.0196268,0 0,-3.214917 9.0196268,0 z",
                4.5, 4));

            //First diagonal path
            groupNode.AppendChild(createShapeSVG(document, element,
                "M 7.3228657,10.969087 9.5107951,8.959764 24.201178,22.489205 21.968597,24.587831 z",
                4.5, 4));


            //Second diagonal path
            groupNode.AppendChild(createShapeSVG(document, element,
                "M 21.968597,8.959764 24.201178,10.969087 9.5107951,24.587831 7.3228657,22.489205 z",
                4.5, 4));

            return groupNode;
        }
        /// <summary>
        /// forceShapeFill is true, so both diagonals are filled regardless of BPMN type.
        /// </summary>
        private XmlNode createDataBasedGatewaySVG(SvgDocument document, Element element)
        {
            double elementX = 4.4;
            double elementY = 4.2;

            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            //First diagonal path
            groupNode.AppendChild(createShapeSVG(document, element,
                "M 7.5907754,21.105005 20.718352,7.530912 23.665359,10.388616 10.627086,23.962708 z",
                elementX, elementY, true, 1));


            //Second diagonal path
            groupNode.AppendChild(createShapeSVG(document, element,
                "M 7.5907754,10.388616 10.627086,7.530912 23.665359,21.105005 20.718352,23.962708 z",
                elementX, elementY, true, 1));


            return groupNode;

        }
        private XmlNode createEventBasedGatewaySVG(SvgDocument document, Element element)
        {
            double elementX = 3.7;
            double elementY = 4.2;
            //Get if it's instantiate
            Boolean instantiate = false;
            // instantiate is true only for an EventBasedGateway whose GatewayType is
            // EventBasedExclusiveInstantiate. A shape that is not a GatewayShape, or a BPMN
            // element of another type, leaves it false.
            GatewayShape gwShape = element as GatewayShape;
            if (gwShape != null)
            {
                EventBasedGateway _eventBasedGw = (EventBasedGateway)(gwShape.BpmnElement as EventBasedGateway);
                instantiate = _eventBasedGw != null && _eventBasedGw.GatewayType == GatewayType.EventBasedExclusiveInstantiate;
            }
            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            //Create the shape outline
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 9.0931574,14.571448 6.9461616,-5.935811 6.946162,5.935811 -3.978256,6.946162 -5.998958,0 z",
                elementX, elementY));

            //Create upper circle
            if (!instantiate)
            {
                // An instantiating gateway omits the inner circle and keeps only the outer one.
                groupNode.AppendChild(createShapeSVG(document, element,
                    "m 24.816743,15.518652 a 8.7774229,8.7774229 0 1 1 -17.5548459,0 8.7774229,8.7774229 0 1 1 17.5548459,0 z",
                    elementX, elementY));
            }

            //Create bottom circle
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 28.041218,15.523552 a 12.011286,12.011286 0 1 1 -24.0225718,0 12.011286,12.011286 0 1 1 24.0225718,0 z",
            elementX, elementY));


            return groupNode;

        }

        #endregion BPMN Gateways

        #region BPMN Activities
        /// <summary>
        /// Draws a rectangle 3 outside the shape on every side with corner radius 7; a shape at
        /// 100,50 sized 120x80 gets one at 97,47 sized 126x86.
        /// </summary>
        private void setIsTransactionForSubProcess(SvgDocument document, XmlNode svgNode, BaseShape shape)
        {
            if (shape is SubProcessShape && shape.BpmnElement is Transaction)
            {
                svgNode.AppendChild(createRectanguleSVG(document, shape.X - 3, shape.Y - 3, shape.Width + 6, shape.Height + 6, shape.BorderColor, 1, 7, 7));
            }
        }
        /// <summary>
        /// adjustX and adjustY arrive as the LoopMarker point and are shifted per loop kind;
        /// createShapeSVG adds the element's X and Y on top. Standard loops draw a circular arrow.
        /// Multi-instance loops draw three lines: horizontal when sequential or when
        /// MultiInstanceLoop is null, vertical otherwise. Any other LoopType draws nothing. The
        /// direct cast to Activity throws for other BPMN element types.
        /// </summary>
        private void createLoopTypeSVG(SvgDocument document, Element element, double adjustX, double adjustY, XmlNode groupNode)
        {

            Activity activity = (Activity)((BaseShape)element).BpmnElement;

            if (activity.LoopType == LoopType.Standard)
            {
                //Adjust the XY marker position
                adjustX = adjustX - 18;
                adjustY = adjustY - 15;

                //Add circle
                groupNode.AppendChild(createShapeSVG(document, element,
                    "m 21.739292,27.269092 a 5.5357146,5.5357146 0 1 1 5.056924,-0.995516",
                    adjustX, adjustY, false, 2));

                //Add arrow head
                groupNode.AppendChild(createShapeSVG(document, element,
                    "m 21.5,23.285714 0,3.928572 -4.107143,0",
                    adjustX, adjustY, false, 2));
            }
            //Horizontal arrow path
            else if (activity.LoopType == LoopType.MultiInstance)
            {
                if (activity.MultiInstanceLoop == null || activity.MultiInstanceLoop.IsSequential)
                {
                    //Adjust the XY marker position
                    adjustX = adjustX - 18;
                    adjustY = adjustY - 19;

                    //Add first line
                    groupNode.AppendChild(createShapeSVG(document, element,
                        "m 18.714286,19.428571 9,0",
                        adjustX, adjustY, false, 2));

                    //Add second line
                    groupNode.AppendChild(createShapeSVG(document, element,
                        "m 18.714286,23.428571 9,0",
                        adjustX, adjustY, false, 2));

                    //Add thrid line
                    groupNode.AppendChild(createShapeSVG(document, element,
                        "m 18.714286,27.428571 9,0",
                        adjustX, adjustY, false, 2));
                }
                else
                {
                    //Adjust the XY marker position
                    adjustX = adjustX - 18;
                    adjustY = adjustY - 21;

                    //Add first line
                    groupNode.AppendChild(createShapeSVG(document, element,
                        "m 18.714286,21.428571 0,11",
                        adjustX, adjustY, false, 2));

                    //Add second line
                    groupNode.AppendChild(createShapeSVG(document, element,
                        "m 22.714286,21.428571 0,11",
                        adjustX, adjustY, false, 2));

                    //Add thrid line
                    groupNode.AppendChild(createShapeSVG(document, element,
                        "m 26.785714,21.428571 0,11",
                        adjustX, adjustY, false, 2));
                }
            }
        }
        /// <summary>
        /// Only AdHocSubProcess elements get the tilde, placed 14 up and left of the AdHocMarker
        /// point and filled through forceShapeFill.
        /// </summary>
        private void createAdHocSVG(SvgDocument document, Element element, double adjustX, double adjustY, XmlNode groupNode)
        {

            //If it's an adHoc shape, draw the tilde
            if (((BaseShape)element).BpmnElement is AdHocSubProcess)
            {
                //Adjust the XY marker position
                adjustX = adjustX - 14;
                adjustY = adjustY - 14;

                groupNode.AppendChild(createShapeSVG(document, element,
                    "M 18,25.142857 C 22.329493,22.950825 25.142857,27.7837 26.857143,21.285714 22.882021,23.029699 18.821429,18.896159 18,25.142857 z",
                    adjustX, adjustY, true, 1));
            }
        }
        /// <summary>
        /// There are three cases. A collapsed subprocess (per the BPMN element's
        /// GraphicalProperties.Expanded) gets the boxed plus at the SubProcessMarker point. An
        /// expanded one not triggered by an event gets a rounded outline of radius 7 and width 2
        /// over its bounds. An expanded event subprocess gets neither. The ad-hoc tilde follows,
        /// and a collapsed event-triggered subprocess then gets its trigger marker and circle.
        /// </summary>
        private XmlNode createSubprocessSVG(SvgDocument document, Element element)
        {
            const int borderWidht = 2;
            const int borderRadius = 7;
            double adjustX = 0;
            double adjustY = 0;

            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            //Draw the subprocess

            SubProcessShape subprocessElement = (SubProcessShape)element;
            // Starts true so that when the BPMN element is not a SubProcess, no rounded outline is
            // drawn.
            Boolean isTriggerByEvent = true;
            SubProcess _subProcess = subprocessElement.BpmnElement as SubProcess;
            if (_subProcess != null)
            {
                isTriggerByEvent = _subProcess.TriggeredByEvent && subprocessElement.Expanded;
            }
            if (!subprocessElement.BpmnElement.GraphicalProperties.Expanded)
            {
                // The -17 and -34 cancel the start of the square's path (17.32, 33.79), so its
                // corner lands about 0.32 right of and 0.21 above the marker point; createShapeSVG
                // then adds the element's X and Y.
                adjustX = -17 + subprocessElement.SubProcessMarker.X;
                adjustY = -34 + subprocessElement.SubProcessMarker.Y;
                groupNode.AppendChild(createShapeSVG(document, element,
                    "m 17.324829,33.786065 16.789009,0 0,16.967615 -16.789009,0 z",
                    adjustX, adjustY, false, borderWidht));
                groupNode.AppendChild(createShapeSVG(document, element,
                    "m 21.343661,41.724627 3.031053,0 0,-3.157347 2.904758,0 0,3.157347 2.904759,0 0,2.904758 -2.904759,0 0,2.904759 -2.904758,0 0,-2.904759 -3.031053,0 z",
                    adjustX, adjustY, true, 1));
            }
            else if (!isTriggerByEvent)
            {
                groupNode.AppendChild(createRectanguleSVG(document, element, borderWidht, borderRadius, borderRadius));
            }

            adjustX = ((SubProcessShape)element).AdHocMarker.X;
            adjustY = ((SubProcessShape)element).AdHocMarker.Y;

            createAdHocSVG(document, element, adjustX, adjustY, groupNode);

            // Uses the shape's Expanded flag, not the BPMN graphical one tested above.
            if (_subProcess != null && !subprocessElement.Expanded && _subProcess.TriggeredByEvent)
            {
                Color bordercolorShape = element.BorderColor;
                XmlNode eventMarkerSubProc = createEventSubProcessTriggerMarker(document, element);
                //Configure event based on type of event
                adjustEventSubProcessMarker(document, element, eventMarkerSubProc, ref bordercolorShape);
                groupNode.AppendChild(eventMarkerSubProc);
            }
            return groupNode;
        }
        /// <summary>
        /// Maps the trigger's event definition to the matching event marker. The element is a
        /// subprocess shape, so the event builders add no ring; adjustEventSubProcessMarker adds
        /// the circle afterwards. A multiple definition uses the parallel variant when
        /// IsParallelTriggerEvent is set. Unlisted types return an empty group.
        /// </summary>
        private XmlNode createEventSubProcessTriggerMarker(SvgDocument document, Element element)
        {
            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);
            SubProcessShape subprocessElement = element as SubProcessShape;
            if (subprocessElement != null)
            {
                SubProcess subProcess = subprocessElement.BpmnElement as SubProcess;
                if (subProcess != null)
                {
                    switch (subProcess.TriggerEventType)
                    {
                        case EventDefinitionType.MessageEventDefinition:
                            groupNode.AppendChild(createMessageSVG(document, element));
                            break;
                        case EventDefinitionType.TimerEventDefinition:
                            groupNode.AppendChild(createTimerSVG(document, element));
                            break;
                        case EventDefinitionType.EscalationEventDefinition:
                            groupNode.AppendChild(createEscalationSVG(document, element));
                            break;
                        case EventDefinitionType.ConditionalEventDefinition:
                            groupNode.AppendChild(createConditionalSVG(document, element));
                            break;
                        case EventDefinitionType.LinkEventDefinition:
                            groupNode.AppendChild(createLinkSVG(document, element));
                            break;
                        case EventDefinitionType.ErrorEventDefinition:
                            groupNode.AppendChild(createErrorEndSVG(document, element));
                            break;
                        case EventDefinitionType.CancelEventDefinition:
                            groupNode.AppendChild(createCancelEndSVG(document, element));
                            break;
                        case EventDefinitionType.CompensateEventDefinition:
                            groupNode.AppendChild(createCompensateSVG(document, element));
                            break;
                        case EventDefinitionType.SignalEventDefinition:
                            groupNode.AppendChild(createSignalSVG(document, element));
                            break;
                        case EventDefinitionType.Terminate:
                            groupNode.AppendChild(createTerminateEndSVG(document, element));
                            break;
                        case EventDefinitionType.MultipleEventDefinition:
                            if (!subProcess.IsParallelTriggerEvent)
                            {
                                groupNode.AppendChild(createMultipleSVG(document, element));
                            }
                            else
                            {
                                groupNode.AppendChild(createParallelMultipleSVG(document, element));
                            }
                            break;
                    }
                }
            }
            return groupNode;
        }

        /// <summary>
        /// Collapsed subprocesses use the same builder; its collapsed branch draws the plus box.
        /// </summary>
        private XmlNode createEmbedSubprocessSVG(SvgDocument document, Element element)
        {
            XmlNode groupNode = createSubprocessSVG(document, element);

            return groupNode;
        }

        /// <summary>
        /// Adjusts an svg marker node.
        /// </summary>
        /// <param name="gElement">Element wich graphics are adjusted(not really the shape but the shape).</param>
        /// <param name="ElementNode">Svg node to recalculate graphical position and size.</param>
        /// <param name="AdjustX">Adjust in X of shape element the final value. Is subtracted to the graphical property.</param>
        /// <param name="AdjustY">Adjust in Y of shape element the final value. Is subtracted to the graphical property.</param>
        /// <param name="ScaleFactor">Factor by which is going to diminish the graphical proportion. Adjust the graphical property so the element is in the middle.</param>
        private void AdjustMarkerGraphicalProperties(SvgDocument document, GraphicalElementBase gElement, XmlNode ElementNode, double AdjustX, double AdjustY, float ScaleFactor)
        {
            // The translate keeps the anchor fixed under scaling: combined with createShapeSVG's
            // translate(X), a path x of p ends at X + s·p − AdjustX. Example: X 200, s 0.26 and
            // AdjustX 7 give a translate of 200·0.74 − 7 = 141, so p maps to 0.26·(200 + p) + 141
            // = 193 + 0.26p.
            XmlAttribute auxAttr = document.CreateAttribute("transform");

            float posX = (gElement.GraphicalProperties.X) * (1f - ScaleFactor) - (float)AdjustX;
            float posY = (gElement.GraphicalProperties.Y) * (1f - ScaleFactor) - (float)AdjustY;

            auxAttr.Value = "translate (" + posX.ToString().Replace(',', '.') + "," + posY.ToString().Replace(',', '.') + ")"
                            + " scale(" + ScaleFactor.ToString().Replace(',', '.') + ")";
            ElementNode.Attributes.Append(auxAttr);
        }
        /// <summary>
        /// The figure is drawn in a larger coordinate space and shrunk to 26% with offsets 7,7.
        /// Each stroke is 4 wide before scaling, about 1 after. Only the middle head path is
        /// filled.
        /// </summary>
        private XmlNode createUserTaskSVG(SvgDocument document, Element element)
        {
            const int borderWidht = 4;
            double adjustX = 0;
            double adjustY = 0;

            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            //Neck path
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 87.440297,78.790753 c 15.349133,0 22.023993,14.285709 22.023993,14.285709 l 0,20.535718 -63.928577,0 0,-20.535718 c 0,0 6.815905,-11.696424 21.517859,-14.285709",
                adjustX, adjustY, false, borderWidht));

            //Left head path
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 58.392857,99.862183 0,13.749997",
                adjustX, adjustY, false, borderWidht));

            //Right head path
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 96.607143,113.61218 0,-13.749997",
                adjustX, adjustY, false, borderWidht));

            //Head
            XmlNode task2 = groupNode.AppendChild(createShapeSVG(document, element,

                //Header upper path
                "m 98.843712,66.290749 c 0,3.942171 -2.952734,7.458116 -7.565902,9.74915 -1.806186,0.897005 0.136356,1.768711 2.876829,8.694459 -1.97771,3.848867 -7.478887,6.645676 -15.210133,6.645676 -7.690909,0 -12.775481,-2.636299 -15.056068,-7.141489 2.973512,-6.34065 4.315398,-7.098534 2.911714,-7.707016 -5.215381,-2.260812 -8.407292,-6.004724 -8.407292,-10.24078 0,-6.90356 9.055232,-12.500001 20.225426,-12.500001 11.170194,0 20.225426,5.596441 20.225426,12.500001 z",
                adjustX, adjustY, false, borderWidht));
            // AppendChild returns the appended path, so this extends that path's own translate. In
            // a transform list, the matrix applies first: x becomes 0.821x + 12.54 with y
            // unchanged, so x 98.84 becomes about 93.70, narrowing the head before the translate.
            task2.Attributes["transform"].Value += " matrix(0.82109245,0,0,1,12.539473,0)";

            //Middle head path
            groupNode.AppendChild(createShapeSVG(document, element,
                "M 93.348214,63.92468 C 82.798962,68.259854 70.399449,58.533561 61.919643,71.380038 53.801611,51.952519 89.264405,47.586303 93.348214,63.92468 z",
                adjustX, adjustY, true, borderWidht));
            // The zero offsets above kept the paths at the element origin; these new values only
            // feed the scaling transform.
            adjustX = 7;
            adjustY = 7;
            //Adjust graphical properties
            AdjustMarkerGraphicalProperties(document, ((BaseShape)element).BpmnElement, groupNode, adjustX, adjustY, .26f);

            return groupNode;
        }

        
        /// <summary>
        /// Five unfilled paths, shrunk to 26% with offsets 11,12.
        /// </summary>
        private XmlNode createManualTaskSVG(SvgDocument document, Element element)
        {
            const int borderWidht = 4;
            double adjustX = 0;
            double adjustY = 0;

            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            //First row
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 61.114229,78.575133 11.869292,-7.82869 36.618029,0 0,7.82869",
                adjustX, adjustY, false, borderWidht));
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 92.681496,78.575133 29.041884,0 0,8.08122 -29.041884,0",
                adjustX, adjustY, false, borderWidht));

            //Second row
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 118.75606,86.656353 0,7.82868 -26.074564,0",
                adjustX, adjustY, false, borderWidht));
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 115.85187,94.485033 0,7.828677 -23.170374,0",
                adjustX, adjustY, false, borderWidht));

            //Third row
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 112.56887,102.31371 0,8.08122 -39.585349,0 -11.869292,-8.08122 0,-23.738577",
                adjustX, adjustY, false, borderWidht));

            adjustX = 11;
            adjustY = 12;
            //Adjust graphical properties
            AdjustMarkerGraphicalProperties(document, ((BaseShape)element).BpmnElement, groupNode, adjustX, adjustY, .26f);

            return groupNode;
        }
        /// <summary>
        /// Three unfilled paths, shrunk to 26% with offsets 20,25.
        /// </summary>
        private XmlNode createServiceTaskSVG(SvgDocument document, Element element)
        {
            const int borderWidht = 4;
            double adjustX = 0;
            double adjustY = 0;

            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 145.58824,156.79881 a 11.174815,11.174815 0 1 1 -22.34963,0 11.174815,11.174815 0 1 1 22.34963,0 z",
                adjustX, adjustY, false, borderWidht));
            groupNode.AppendChild(createShapeSVG(document, element,
                               "m 121.72338,138.04786 7.19734,-3.6618 -0.88388,-7.07107 11.23795,-0.12627 -1.13643,7.19734 8.58629,3.283 3.66181,-6.566 8.46003,7.32361 -5.55584,5.17703 3.28299,7.57614 7.95496,-1.01015 -0.25254,11.99556 -7.19734,-1.13642 -3.66181,7.82868 6.18719,4.67196 -7.07107,7.82868 -4.92449,-5.42957 -7.95495,3.15673 0.88388,7.44987 -11.23794,0 1.01015,-6.69226 -7.82868,-3.283 -4.41942,5.68211 -8.08122,-7.95495 5.93465,-4.16688 -3.40927,-7.82868 -8.08122,0.88388 0.12627,-11.49048 7.19734,0.75761 3.40926,-7.70241 -6.18718,-4.16688 7.70241,-8.33375 5.05076,5.80837",
                               adjustX, adjustY, false, borderWidht));
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 139.14851,126.93618 4.67196,-3.91434 -9.47018,-6.9448 -3.53554,6.56599 -7.44987,-1.89403 0.12627,-7.82869 -11.99556,1.01016 1.26269,7.70241 -6.43972,3.78807 -5.30331,-5.3033 -6.944794,8.71257 5.303301,3.6618 -1.262691,7.95495 -7.323606,0 0.505076,11.36422 7.702414,-1.76777 3.91434,6.9448 -5.177031,5.3033 7.702411,7.44987 5.68211,-7.3236",
                               adjustX, adjustY, false, borderWidht));

            adjustX = 20;
            adjustY = 25;
            //Adjust graphical properties
            AdjustMarkerGraphicalProperties(document, ((BaseShape)element).BpmnElement, groupNode, adjustX, adjustY, .26f);

            return groupNode;
        }

        /// <summary>
        /// Five unfilled paths, shrunk to 26% with offsets 15,17.
        /// </summary>
        private XmlNode createScriptTaskSVG(SvgDocument document, Element element)
        {
            const int borderWidht = 4;
            double adjustX = 0;
            double adjustY = 0;

            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            groupNode.AppendChild(createShapeSVG(document, element,
                "m 83.720329,87.670441 30.170431,0 c 0,0 -9.34391,8.520535 0,29.037949 9.34391,20.51741 0,31.94213 0,31.94213 l -30.170431,0 c 0,0 8.838835,-13.82384 0,-32.19467 -8.838835,-18.370838 0,-28.785409 0,-28.785409 z",
                adjustX, adjustY, false, borderWidht));

            //First line
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 87.630733,99.914603 14.899747,0",
                adjustX, adjustY, false, borderWidht));

            //Second line
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 90.91373,112.03643 14.89975,0",
                adjustX, adjustY, false, borderWidht));

            //Third line
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 93.944189,124.28453 14.899751,0",
                adjustX, adjustY, false, borderWidht));

            //Forth line
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 96.722107,136.53263 14.899753,0",
                adjustX, adjustY, false, borderWidht));



            adjustX = 15;
            adjustY = 17;
            //Adjust graphical properties
            AdjustMarkerGraphicalProperties(document, ((BaseShape)element).BpmnElement, groupNode, adjustX, adjustY, .26f);

            return groupNode;
        }

        /// <summary>
        /// Two outline paths, shrunk to 26% with offsets 18,14; unlike the send task, nothing is
        /// filled.
        /// </summary>
        private XmlNode createReceiveTaskSVG(SvgDocument document, Element element)
        {
            const int borderWidht = 4;
            double adjustX = 0;
            double adjustY = 0;

            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            //Create letter like
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 92.934034,71.504063 30.304576,22.22335 30.80965,-22.22335",
                adjustX, adjustY, false, borderWidht));

            //Create ract
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 92.934034,71.504063 61.114226,0 0,45.456857 -61.114226,0 0,-45.456857",
                adjustX, adjustY, false, borderWidht));

            adjustX = 18;
            adjustY = 14;
            //Adjust graphical properties
            AdjustMarkerGraphicalProperties(document, ((BaseShape)element).BpmnElement, groupNode, adjustX, adjustY, .26f);

            return groupNode;
        }

        /// <summary>
        /// Built like the receive task, but both paths are forced to fill and the offsets are 9,10.
        /// </summary>
        private XmlNode createSendTaskSVG(SvgDocument document, Element element)
        {
            const int borderWidht = 4;
            double adjustX = 0;
            double adjustY = 0;

            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            //Create envelope
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 55,68.433613 30.892857,15 31.428573,-15 0,39.821427 -62.32143,0 0,-39.821427",
                adjustX, adjustY, true, borderWidht));

            //Add straight line
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 85.892857,76.826463 31.428573,-17.14285 -62.32143,0 30.892857,17.14285",
                adjustX, adjustY, true, borderWidht));

            adjustX = 9;
            adjustY = 10;
            //Adjust graphical properties
            AdjustMarkerGraphicalProperties(document, ((BaseShape)element).BpmnElement, groupNode, adjustX, adjustY, .26f);

            return groupNode;
        }

        /// <summary>
        /// The rectangles use the element's X and Y directly, while the paths' -60,-65 offsets
        /// cancel their own start (59.93 becomes X − 0.07), so all parts share one origin before
        /// scaling. The group is then scaled by 0.33 with offsets -5,-7. A point at X ends at 0.33X
        /// + 0.67X + 5 = X + 5, and the 49.14 by 9.38 header shrinks to about 16.2 by 3.1.
        /// </summary>
        private XmlNode createBusinessRuleTaskSVG(SvgDocument document, Element element)
        {
            const int borderWidht = 3;
            double adjustX = -60;
            double adjustY = -65;

            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            //Create title
            groupNode.AppendChild(createRectanguleSVG(document, ((SolidElement)element).X, ((SolidElement)element).Y,
                49.14f, 9.38f, element.BorderColor, 2, Color.FromArgb(190, 191, 194), 0, 0));

            //Create box for table
            groupNode.AppendChild(createRectanguleSVG(document, ((SolidElement)element).X, ((SolidElement)element).Y + 9.38f,
                49.14f, 20.86f, element.BorderColor, 3, 0, 0));

            //Create horizontal path definition
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 59.925618,85.151503 49.144612,0",
                adjustX, adjustY, true, borderWidht));

            //Create vertical path definition
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 75.747101,74.510503 0,20.86196",
                adjustX, adjustY, true, borderWidht));

            //Adjust graphical properties
            adjustX = -5;
            adjustY = -7;
            AdjustMarkerGraphicalProperties(document, ((BaseShape)element).BpmnElement, groupNode, adjustX, adjustY, .33f);

            return groupNode;
        }
        #endregion

        #region BPMN Artifacts

        /// <summary>
        /// Creates an svg definition of a data store.
        /// There's no over/under image.
        /// </summary>
        /// <param name="document">Svg Document.</param>
        /// <param name="element">Element from which is made reference for presentation.</param>
        /// <returns>SVG formatted node.</returns>
        public XmlNode createDataStoreSVG(SvgDocument document, Element element)
        {
            // The -158 and -94.5 offsets move the curve's start (158.08, 106.56) to about 0.08
            // right of and 12.06 below the element origin. The second copy of the same curve sits
            // 3.5 lower.
            double adjustX = -158;
            double adjustY = -94.5;
            Color bordercolorShape = element.BorderColor;
            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            //Create upper path
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 158.07843,106.5639 c 7.6944,3.59796 16.1737,5.5058 24.66764,5.55022 8.6995,0.0455 17.40372,-1.86519 25.28433,-5.55022",
                adjustX, adjustY));
            adjustY = adjustY + 3.5f;

            //Create bottom path
            groupNode.AppendChild(createShapeSVG(document, element,
                "m 158.07843,106.5639 c 7.6944,3.59796 16.1737,5.5058 24.66764,5.55022 8.6995,0.0455 17.40372,-1.86519 25.28433,-5.55022",
                adjustX, adjustY));

            return groupNode;
        }

        #endregion BPMN Artifacts


        #region Pool and lane



        #region Participant

        private XmlNode createPool(SvgDocument document, Element element)
        {
            ParticipantShape _participant = (ParticipantShape)element;

            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);
            SolidElement auxElement = (SolidElement)element.Clone();

            if (_participant.Milestones.Length == 0)
            {
                //Create process control rectangle

                groupNode.AppendChild(createRectanguleSVG(document, auxElement, 1, 0, 0));

                //Create the header line
                groupNode.AppendChild(createLineSVG(_participant.GraphicalProperties.X + 50f, _participant.GraphicalProperties.Y,
                                                _participant.GraphicalProperties.X + 50f, _participant.GraphicalProperties.Height + _participant.GraphicalProperties.Y, 1, document, auxElement));


            }
            else
            {
                //Create participant rectangle (from the begin to 50 pixels)
                groupNode.AppendChild(createRectanguleSVG(document, auxElement.X, auxElement.Y, 50,
                    auxElement.Height, auxElement.BorderColor, 1, 0, 0));
            }
            // createVerticalTextForHeader appends the text to the root itself, before WriteElement
            // appends the returned group.
            createVerticalTextForHeader(document, _participant, new RectangleF(_participant.X, _participant.Y + _participant.Height, _participant.Height, 50));
            return groupNode;
        }

        #endregion Participant

        #region Lane

        /// <summary>
        /// Lane coordinates are relative to the pool, so the pool's position is added. Example: a
        /// pool at 10,20 and a lane at 50,100 with height 120 give a header line at x 90 from y 120
        /// to 240. They also give a 120x30 text box at 60,240 that, rotated -90, covers x 60 to 90
        /// and y 120 to 240.
        /// </summary>
        private XmlNode createLane(SvgDocument document, Element element)
        {

            LaneShape _lane = (LaneShape)element;
            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            SolidElement auxElement = (SolidElement)element.Clone();
            // X and Y are shifted on the object returned by Clone, which the rectangle and lines
            // below read.
            auxElement.X = auxElement.X + _lane.PoolContainer.GraphicalProperties.X;
            auxElement.Y = auxElement.Y + _lane.PoolContainer.GraphicalProperties.Y;

            //Create process control rectangle
            if (_lane.PoolContainer.Milestones.Length == 0)
            {
                // With milestones, only the lane's top and bottom lines are drawn here; each
                // milestone draws its own right edge.
                groupNode.AppendChild(createRectanguleSVG(document, auxElement, 1, 0, 0));
            }
            else
            {
                //Top horizontal line
                groupNode.AppendChild(createLineSVG(auxElement.X, auxElement.Y,
                                                auxElement.X + auxElement.Width, auxElement.Y, 1, document, element));
                //Bottom horizontal line
                groupNode.AppendChild(createLineSVG(auxElement.X, auxElement.Y + auxElement.Height,
                                                auxElement.X + auxElement.Width, auxElement.Y + auxElement.Height, 1, document, element));
            }
            //Create the header line
            groupNode.AppendChild(createLineSVG(auxElement.X + 30, auxElement.Y,
                                                auxElement.X + 30, auxElement.Height + auxElement.Y, 1, document, element));


            //Create custom header
            RectangleF headerPoolRect = new RectangleF(_lane.PoolContainer.X + _lane.X,
                                                        _lane.Y + _lane.PoolContainer.Y + _lane.Height,
                                                        _lane.Height, 30);


            createVerticalTextForHeader(document, _lane, headerPoolRect);

            return groupNode;
        }


        #endregion Lane

        #endregion Pools

        #region Milestone

        /// <summary>
        /// Milestone coordinates are relative to the pool. Five lines are drawn: the top and bottom
        /// edges, the right edge starting 30 below the top, and two diagonals meeting 15 right of
        /// that edge, halfway down the top 30-high band. The label is centred both ways in that W
        /// by 30 band and appended straight to the root, while the lines are returned in a group.
        /// </summary>
        private XmlNode createMilestone(SvgDocument document, Element element)
        {
            XmlNode rootPneNode = document.SelectSingleNode("/svg");
            MilestoneShape _milestoneShape = (MilestoneShape)element;

            XmlNode groupNode = document.CreateNode(XmlNodeType.Element, "g", null);

            SolidElement auxElement = (SolidElement)element.Clone();
            auxElement.X = auxElement.X + _milestoneShape.PoolContainer.GraphicalProperties.X;
            auxElement.Y = auxElement.Y + _milestoneShape.PoolContainer.GraphicalProperties.Y;


            //Create milestone lines
            groupNode.AppendChild(createLineSVG(auxElement.X, auxElement.Y,
                                                auxElement.X + auxElement.Width, auxElement.Y, 1, document, element));
            groupNode.AppendChild(createLineSVG(auxElement.X, auxElement.Y + auxElement.Height,
                                                auxElement.X + auxElement.Width, auxElement.Y + auxElement.Height, 1, document, element));
            groupNode.AppendChild(createLineSVG(auxElement.X + auxElement.Width, auxElement.Y + 30,
                                                auxElement.X + auxElement.Width, auxElement.Y + auxElement.Height, 1, document, element));
            groupNode.AppendChild(createLineSVG(auxElement.X + auxElement.Width, auxElement.Y, auxElement.X + auxElement.Width + 15, auxElement.Y + 15,
                                                1, document, element));
            groupNode.AppendChild(createLineSVG(auxElement.X + auxElement.Width, auxElement.Y + 30, auxElement.X + auxElement.Width + 15, auxElement.Y + 15,
                                                1, document, element));
            // TextLabel must be non-null; its text is wrapped to the milestone's width.
            rootPneNode.AppendChild(createTextForDestinationRectSVG(document, _milestoneShape.TextLabel.Text, _milestoneShape.TextLabel.Font,
                                                            _milestoneShape.TextLabel.Color,
                                                             new RectangleF(_milestoneShape.X + _milestoneShape.PoolContainer.X, _milestoneShape.Y + _milestoneShape.PoolContainer.Y, _milestoneShape.Width, 30),
                                                            StringAlignment.Center, true));

            return groupNode;
        }
        #endregion Milestone

        #region SVG node Creation

        /// <summary>
        /// Method to create a line svg path definition node. Caller should decided when to append this node to the svg document.
        /// </summary>
        /// <param name="x1">X cordinate for start of line from top left corner in pixels.</param>
        /// <param name="y1">Y cordinate for start of line from top left corner in pixels.</param>
        /// <param name="x2">X cordinate for end of line from top left corner in pixels.</param>
        /// <param name="y2">Y cordinate for end of line from top left corner in pixels.</param>
        /// <param name="borderWidth">How wide is the line in pixels.</param>
        /// <param name="document">Location of the document to which the line will be appended.</param>
        /// <param name="element">Element on which the border color is read.</param>
        /// <returns>An XML node definition for the svg creation of a line segment.</returns>
        public XmlNode createLineSVG(float x1, float y1, float x2, float y2, int borderWidth, SvgDocument document, Element element)
        {
            // The stroke colour comes from element.BorderColor; coordinates use the current
            // culture with commas turned into dots.
            string borderColor = ColorTranslator.ToHtml(element.BorderColor);
            XmlNode lineNode = document.CreateNode(XmlNodeType.Element, "line", null);

            //X1
            XmlAttribute xAttribute = document.CreateAttribute("x1");
            xAttribute.Value = x1.ToString().Replace(',', '.');
            lineNode.Attributes.Append(xAttribute);
            //Y1
            xAttribute = document.CreateAttribute("y1");
            xAttribute.Value = y1.ToString().Replace(',', '.');
            lineNode.Attributes.Append(xAttribute);
            //X2
            xAttribute = document.CreateAttribute("x2");
            xAttribute.Value = x2.ToString().Replace(',', '.');
            lineNode.Attributes.Append(xAttribute);
            //Y2
            xAttribute = document.CreateAttribute("y2");
            xAttribute.Value = y2.ToString().Replace(',', '.');
            lineNode.Attributes.Append(xAttribute);

            //style
            xAttribute = document.CreateAttribute("style");
            xAttribute.Value = "stroke:" + borderColor + ";stroke-width:" + borderWidth.ToString() + "px;" +
                                "stroke-linecap:butt;stroke-linejoin:miter;stroke-opacity:1";

            lineNode.Attributes.Append(xAttribute);

            return lineNode;
        }


        /// <summary>
        /// Creates an SVG circle for a given point and radius.
        /// </summary>
        /// <param name="document">SVG document.</param>
        /// <param name="element">Diagram element to use for some style properties.</param>
        /// <param name="x">Pixels from the left of the surface.</param>
        /// <param name="y">Pixels from the top of the surface.</param>
        /// <param name="radius">Radius of the circle in pixels.</param>
        /// <param name="borderColor">Color of the border.</param>
        /// <param name="fillColor">Color of the interior of the circle.</param>
        /// <returns>SVG circle node definition.</returns>
        private XmlNode createCircleSVG(SvgDocument document, Element element, float x, float y, float radius,
                                        Color borderColor, Color fillColor)
        {
            // Non-interrupting boundary events get a 3,3 dash appended to the style; every other
            // element gets a solid stroke. The fill is whatever ColorTranslator.ToHtml returns for
            // fillColor.
            XmlNode circleNode = document.CreateNode(XmlNodeType.Element, "circle", null);

            //X
            XmlAttribute xAttribute = document.CreateAttribute("cx");
            xAttribute.Value = x.ToString().Replace(',', '.');
            circleNode.Attributes.Append(xAttribute);
            //Y
            xAttribute = document.CreateAttribute("cy");
            xAttribute.Value = y.ToString().Replace(',', '.');
            circleNode.Attributes.Append(xAttribute);
            //Radius
            xAttribute = document.CreateAttribute("r");
            xAttribute.Value = radius.ToString().Replace(',', '.');
            circleNode.Attributes.Append(xAttribute);

            //Colors
            String fillStyle;
            String strokeStyle;
            strokeStyle = ColorTranslator.ToHtml(borderColor);
            fillStyle = ColorTranslator.ToHtml(fillColor);
            xAttribute = document.CreateAttribute("style");
            xAttribute.Value = "stroke: " + strokeStyle + "; fill: " + fillStyle + ";";
            ConnectingEventShape _ConnectingEventShape = element as ConnectingEventShape;
            if (_ConnectingEventShape != null)
            {
                BoundaryEvent element_BoundaryEvent = _ConnectingEventShape.BpmnEvent;
                if (element_BoundaryEvent != null && !element_BoundaryEvent.IsInterrupting)
                {
                    xAttribute.Value = xAttribute.Value + "stroke-dasharray:3,3;";
                }
            }
            circleNode.Attributes.Append(xAttribute);
            return circleNode;
        }

        /// <summary>
        /// Creates an SVG rectangle without fill.
        /// </summary>
        private XmlNode createRectanguleSVG(SvgDocument document, float x, float y, float width, float height,
                                            Color borderColor, int borderWidth, int rx, int ry)
        {
            // Passing Color.Transparent makes the full overload write fill:none.
            return createRectanguleSVG(document, x, y, width, height, borderColor, borderWidth, Color.Transparent, rx, ry);
        }

        private XmlNode createRectanguleSVG(SvgDocument document, float x, float y, float width, float height,
                                            Color borderColor, int borderWidth, Color fillColor, int rx, int ry)
        {
            string borderColorHtml = ColorTranslator.ToHtml(borderColor);
            string fillColorHtml = "none";
            // Color equality also compares the name, so only the Color.Transparent value gives
            // none. A colour from Color.FromArgb(0, 255, 255, 255) is written through ToHtml
            // instead.
            if (fillColor != Color.Transparent)
            {
                fillColorHtml = ColorTranslator.ToHtml(fillColor);
            }

            XmlNode lineNode = document.CreateNode(XmlNodeType.Element, "rect", null);
            //X
            XmlAttribute xAttribute = document.CreateAttribute("x");
            xAttribute.Value = x.ToString().Replace(',', '.');
            lineNode.Attributes.Append(xAttribute);
            //Y
            xAttribute = document.CreateAttribute("y");
            xAttribute.Value = y.ToString().Replace(',', '.');
            lineNode.Attributes.Append(xAttribute);

            //Width
            xAttribute = document.CreateAttribute("width");
            xAttribute.Value = width.ToString().Replace(',', '.');
            lineNode.Attributes.Append(xAttribute);
            //Height
            xAttribute = document.CreateAttribute("height");
            xAttribute.Value = height.ToString().Replace(',', '.');
            lineNode.Attributes.Append(xAttribute);

            //Rx
            xAttribute = document.CreateAttribute("rx");
            // rx and ry are integers, so they need no decimal-separator handling.
            xAttribute.Value = rx.ToString();
            lineNode.Attributes.Append(xAttribute);
            //Ry
            xAttribute = document.CreateAttribute("ry");
            xAttribute.Value = ry.ToString();
            lineNode.Attributes.Append(xAttribute);

            //style
            xAttribute = document.CreateAttribute("style");
            xAttribute.Value = "fill:" + fillColorHtml +
                                ";stroke:" + borderColorHtml + ";stroke-width:" + borderWidth.ToString() + "px;" +
                                "stroke-linecap:butt;stroke-linejoin:miter;stroke-opacity:1";
            lineNode.Attributes.Append(xAttribute);

            return lineNode;
        }

        private XmlNode createRectanguleSVG(SvgDocument document, Element element, int borderWidth, int rx, int ry)
        {
            // Uses the element's bounds and border colour, with no fill.
            return createRectanguleSVG(document, ((SolidElement)element).X, ((SolidElement)element).Y, ((SolidElement)element).Width, ((SolidElement)element).Height, element.BorderColor, borderWidth, rx, ry);
        }

        /// <summary>
        /// Builds a closed rectangle path: 10,20 sized 100x30 gives "M 10,20 L 110,20 L 110,50 L
        /// 10,50 Z ". The path goes into /svg/defs under a fresh GUID id ending in HeaderPath,
        /// followed by a clipPath with its own fresh GUID id whose use points at that path. The
        /// clipPath id is returned. A defs element must already exist under the root.
        /// </summary>
        private string createRectangulePathDef(SvgDocument document, RectangleF rectPath)
        {
            string clipPathId = string.Empty;
            string pathId = string.Empty;

            //Create the shape path and append it to the defs
            StringBuilder pathDataDef = new StringBuilder();
            XmlNode rootDefs = document.SelectSingleNode("/svg/defs");

            //M
            pathDataDef.Append("M ");
            pathDataDef.Append(rectPath.X.ToString().Replace(',', '.'));
            pathDataDef.Append(",");
            pathDataDef.Append(rectPath.Y.ToString().Replace(',', '.'));
            //L
            pathDataDef.Append(" L ");
            pathDataDef.Append((rectPath.X + rectPath.Width).ToString().Replace(',', '.'));
            pathDataDef.Append(",");
            pathDataDef.Append(rectPath.Y.ToString().Replace(',', '.'));
            //L
            pathDataDef.Append(" L ");
            pathDataDef.Append((rectPath.X + rectPath.Width).ToString().Replace(',', '.'));
            pathDataDef.Append(",");
            pathDataDef.Append((rectPath.Y + rectPath.Height).ToString().Replace(',', '.'));
            //L
            pathDataDef.Append(" L ");
            pathDataDef.Append(rectPath.X.ToString().Replace(',', '.'));
            pathDataDef.Append(",");
            pathDataDef.Append((rectPath.Y + rectPath.Height).ToString().Replace(',', '.'));
            //Z
            pathDataDef.Append(" Z ");

            //Create the outline path node
            XmlNode pathOutlineNode = document.CreateNode(XmlNodeType.Element, "path", null);

            XmlAttribute xAttribute = document.CreateAttribute("id");

            //Id 
            Guid guid = Guid.NewGuid();
            pathId = guid.ToString() + "HeaderPath";
            xAttribute.Value = pathId;
            pathOutlineNode.Attributes.Append(xAttribute);

            xAttribute = document.CreateAttribute("fill-rule");
            xAttribute.Value = "evenodd";
            pathOutlineNode.Attributes.Append(xAttribute);

            xAttribute = document.CreateAttribute("d");
            xAttribute.Value = pathDataDef.ToString();
            pathOutlineNode.Attributes.Append(xAttribute);

            //Append the shape path node
            rootDefs.AppendChild(pathOutlineNode);

            //Create the clippath node
            XmlNode pathClipPath = document.CreateNode(XmlNodeType.Element, "clipPath", null);

            xAttribute = document.CreateAttribute("id");

            //Use 
            guid = Guid.NewGuid();
            clipPathId = guid.ToString() + "HeaderClipPath";
            xAttribute.Value = clipPathId;
            pathClipPath.Attributes.Append(xAttribute);

            //Create the use node
            XmlNode pathUse = document.CreateNode(XmlNodeType.Element, "use", null);

            // The href is in the XLink namespace, so the use resolves to the path by its id.
            xAttribute = document.CreateAttribute("xlink", "href", "http://www.w3.org/1999/xlink");
            xAttribute.Value = "#" + pathId;
            pathUse.Attributes.Append(xAttribute);

            pathClipPath.AppendChild(pathUse);

            //Append the clippath node
            rootDefs.AppendChild(pathClipPath);

            return clipPathId;
        }

        /// <summary>
        /// Writes one unwrapped, unclipped text node at x,y with its style inline.
        /// </summary>
        public XmlNode createSingleTextSVG(SvgDocument document, String text, Font font, Color color, float x, float y)
        {
            XmlNode lineLabelsNode = document.CreateNode(XmlNodeType.Element, "text", null);
            XmlAttribute xAttribute = document.CreateAttribute("x");
            xAttribute.Value = x.ToString().Replace(',', '.');
            lineLabelsNode.Attributes.Append(xAttribute);
            xAttribute = document.CreateAttribute("y");
            xAttribute.Value = y.ToString().Replace(',', '.');
            lineLabelsNode.Attributes.Append(xAttribute);
            xAttribute = document.CreateAttribute("style");
            xAttribute.Value = textStyleConstructorSVG(font, color);
            lineLabelsNode.Attributes.Append(xAttribute);
            XmlNode nodeLabelValue = document.CreateNode(XmlNodeType.Text, "textValue", null);
            nodeLabelValue.Value = text;
            lineLabelsNode.AppendChild(nodeLabelValue);
            return lineLabelsNode;
        }
        #endregion SVG node Creation

        #region Text toolset
        /// <summary>
        /// Example: 9-point bold Arial in ARGB 255,0,0 gives
        /// "font-family:'Arial';font-size:9pt;font-weight:bold;fill:#FF0000;". Decoration is taken
        /// from the font, and the colour goes in fill because SVG text is painted with fill.
        /// </summary>
        private string textStyleConstructorSVG(Font font, Color color)
        {
            StringBuilder styleBuilder = new StringBuilder();
            string colorHtml = ColorTranslator.ToHtml(color);
            styleBuilder.Append("font-family:'");
            styleBuilder.Append(font.FontFamily.Name);
            styleBuilder.Append("';");
            styleBuilder.Append("font-size:");
            styleBuilder.Append(font.Size.ToString().Replace(',', '.'));
            styleBuilder.Append("pt;");
            if (font.Bold)
                styleBuilder.Append("font-weight:bold;");
            if (font.Italic)
                styleBuilder.Append("font-style:italic;");

            textDecorationForTextStyleBuilderSVG(styleBuilder, font.Underline, font.Strikeout);
            styleBuilder.Append("fill:");
            styleBuilder.Append(colorHtml);
            styleBuilder.Append(";");
            return styleBuilder.ToString();
        }

        /// <summary>
        /// Adds text decoration when needed to a text style builder.
        /// If both are true then Strikeout first and then underline
        /// </summary>
        /// <param name="styleBuilder">Style builder to which append the text decoration.</param>
        /// <param name="Underline">Is underlined.</param>
        /// <param name="Strikeout">Is striked out.</param>
        private void textDecorationForTextStyleBuilderSVG(StringBuilder styleBuilder, bool Underline, bool Strikeout)
        {
            // Both flags give "text-decoration:underline line-through;", one flag gives that
            // single value, and neither adds nothing. Both values share one declaration, with
            // underline written first.
            if (Underline)
            {
                styleBuilder.Append("text-decoration:underline");
            }

            if (Strikeout)
            {
                if (Underline)
                {
                    styleBuilder.Append(" line-through");
                }
                else
                {
                    styleBuilder.Append("text-decoration:line-through");
                }
            }

            if (Underline || Strikeout)
            {
                styleBuilder.Append(";");
            }
        }

        private XmlNode createTextForDestinationRectSVG(SvgDocument document, String text, Font font, Color color, RectangleF destinationRect)
        {
            // Defaults to left alignment without vertical centring.
            return createTextForDestinationRectSVG(document, text, font, color, destinationRect, StringAlignment.Near);
        }

        private XmlNode createTextForDestinationRectSVG(SvgDocument document, String text, Font font, Color color, RectangleF destinationRect, StringAlignment textAlignment)
        {
            return createTextForDestinationRectSVG(document, text, font, color, destinationRect, textAlignment, false);
        }

        /// <summary>
        /// Y starts at the rectangle's top plus the unwrapped height of the whole text minus 4, the
        /// first baseline. With VerticalCenter and a wrapped height below the box height, it moves
        /// down by half the spare space. The text is then wrapped character by character into
        /// tspans, each with its own x and y, and the whole node is clipped to the rectangle.
        /// </summary>
        private XmlNode createTextForDestinationRectSVG(SvgDocument document, String text, Font font, Color color, RectangleF destinationRect, StringAlignment textAlignment, bool VerticalCenter)
        {
            int countCaraAdded = 0;
            StringBuilder labelBuilder = new StringBuilder();

            XmlNode lineLabelsNode = document.CreateNode(XmlNodeType.Element, "text", null);
            //x and y attributes
            float X, Y;
            Y = destinationRect.Y + stringSizeF(text, font).Height - 4;



            //Text height
            float textHeight = stringHeight(text, font, destinationRect.Width);

            //Vertical center support
            if (textHeight < destinationRect.Height)
            {
                if (VerticalCenter)
                {
                    Y = Y + ((destinationRect.Height - textHeight) / 2);
                }
            }

            //Create the clip shape path of the rectangle
            string clipShapePathId = createRectangulePathDef(document, destinationRect);

            //Create the style
            XmlAttribute xAttribute = document.CreateAttribute("style");
            xAttribute.Value = textStyleConstructorSVG(font, color);
            // Each call creates its own clip path, so every text block is cut at its own
            // rectangle.
            xAttribute.Value = xAttribute.Value + "clip-path:url(#" + clipShapePathId + ");";
            lineLabelsNode.Attributes.Append(xAttribute);

            SizeF previousStringSize;
            SizeF actualStringSize;
            SizeF wordToNextSpaceSize;
            if (text != null)
            {

                // countCaraAdded is the 1-based position of the current character, and
                // labelBuilder holds the current line without it. The last character is appended
                // before the checks so it ends up in the final line.
                foreach (Char strChar in text)
                {
                    //Counter of caracteres added
                    countCaraAdded += 1;

                    actualStringSize = stringSizeF(labelBuilder.ToString() + strChar, font);
                    previousStringSize = stringSizeF(labelBuilder.ToString(), font);

                    Boolean isLastChar = false;
                    if (countCaraAdded == text.Length)
                    {
                        isLastChar = true;
                        labelBuilder.Append(strChar);
                    }

                    // Once the line contains a space, the word from the current character through
                    // the next space is measured together with the line; if it would pass the box
                    // width minus 2, the line breaks before it. Example: in "ab cde fg" at 'c',
                    // the line is "ab " and the next space is at 6. nextWord is then Substring(3,
                    // 4) = "cde ", and "ab cde " is measured.
                    Boolean nextWordExceedsLimit = false;
                    int lastIndexOfSpace = labelBuilder.ToString().LastIndexOf(" ");
                    if (lastIndexOfSpace > -1 && !isLastChar)
                    {
                        //verify that there's a space ahead so there is valid to check
                        //if is possible that the next word exceeds the limit
                        int nextIndexOfSpace = text.IndexOf(" ", countCaraAdded);
                        // With no further space, the end of the text is the limit; when that
                        // leaves a distance of zero, no look-ahead check is made.
                        if (nextIndexOfSpace == -1)
                        {
                            nextIndexOfSpace = text.Length - 1;
                        }
                        if ((nextIndexOfSpace - countCaraAdded) > 0)
                        {
                            int nextWordLength = (nextIndexOfSpace - countCaraAdded) + 2;
                            if (nextWordLength > 0)
                            {
                                //Catch the word if presumedly adding it will exceed the limit of the text contetnt.
                                string nextWord = text.Substring(countCaraAdded - 1, nextWordLength);

                                //Calculate the size of this next word (if we append the actual to the next word) splitted by a space (not counting the space)
                                if (Math.Ceiling(stringSizeF(labelBuilder.ToString() + nextWord, font).Width) > (destinationRect.Width - 2))
                                {
                                    //If exceeds set a new line
                                    nextWordExceedsLimit = true;
                                }
                            }
                        }
                    }

                    //Proceed if widht overflows
                    if (actualStringSize.Width > destinationRect.Width || isLastChar || nextWordExceedsLimit)
                    {
                        //Write this line
                        XmlNode nodeLabelText = document.CreateNode(XmlNodeType.Element, "tspan", null);

                        //Get the right X position to place the string
                        X = 0;
                        // Alignment uses previousStringSize, the width of the line before the
                        // current character was added. Center places it at X + (W − width)/2, so W
                        // 100 and width 60 give X + 20. Far places it at X + W − width, and Near
                        // at X.
                        switch (textAlignment)
                        {
                            case StringAlignment.Center:
                                X = destinationRect.X + ((destinationRect.Width - previousStringSize.Width) / 2);
                                break;
                            case StringAlignment.Far:
                                X = destinationRect.X + (destinationRect.Width - previousStringSize.Width);
                                break;
                            case StringAlignment.Near:
                                X = destinationRect.X;
                                break;
                        }

                        //x
                        xAttribute = document.CreateAttribute("x");
                        xAttribute.Value = X.ToString().Replace(',', '.');
                        nodeLabelText.Attributes.Append(xAttribute);
                        //y
                        xAttribute = document.CreateAttribute("y");
                        xAttribute.Value = Y.ToString().Replace(',', '.');
                        nodeLabelText.Attributes.Append(xAttribute);

                        // Each line advances y by the height stringSizeF returned for the text
                        // before the current character, which is 2 less than the raw measure.
                        Y = Y + previousStringSize.Height;

                        XmlNode nodeLabelValue = document.CreateNode(XmlNodeType.Text, "textSpan", null);
                        nodeLabelValue.Value = labelBuilder.ToString();

                        nodeLabelText.AppendChild(nodeLabelValue);

                        lineLabelsNode.AppendChild(nodeLabelText);

                        // The line is cleared, and unless this was the last character, the current
                        // character starts the next line, so the character that caused the break
                        // is kept.
                        labelBuilder.Remove(0, labelBuilder.Length);
                    }

                    if (!isLastChar)
                    {
                        labelBuilder.Append(strChar);
                    }
                }
            }
            return lineLabelsNode;

        }

        /// <summary>
        /// Rotates the text -90 about the rectangle's top-left, which callers place at the shape's
        /// bottom-left, so the text reads upwards along the left edge. The text is appended
        /// straight to the root.
        /// </summary>
        private void createVerticalTextForHeader(SvgDocument document, SwimlaneShape swimlaneShape, RectangleF headerPoolRect)
        {
            //Add to the root the text rotated
            XmlNode rootPneNode = document.SelectSingleNode("/svg");

            XmlNode textHeader = createTextForDestinationRectSVG(document, swimlaneShape.TextLabel.Text, swimlaneShape.TextLabel.Font,
                                            swimlaneShape.TextLabel.Color,
                                             headerPoolRect,
                                            StringAlignment.Center, true);
            //Create the custom rotate for the text
            XmlAttribute rotateAttr = document.CreateAttribute("transform");
            rotateAttr.Value = "rotate(-90 " + headerPoolRect.X.ToString().Replace(',', '.') + " " + headerPoolRect.Y.ToString().Replace(',', '.') + ")";
            textHeader.Attributes.Append(rotateAttr);

            rootPneNode.AppendChild(textHeader);
        }

        /// <summary>
        /// Lays out the title and three label and value rows in document coordinates under the
        /// root. The title gets a 70-high band, vertically centred by half the spare height unless
        /// it wraps taller than 70; a one-line height of 28 gives adjustY 21 and a top of Y + 13.
        /// Rows start at Y + 70 and step by 20. Labels are right-aligned in a 75-wide box at X + 5,
        /// and values start at X + 105 with width W − 125.
        /// </summary>
        private void createHeaderArtifactText(SvgDocument document, Element element)
        {
            HeaderArtifactShape _artifact = (HeaderArtifactShape)element;
            HeaderArtifact _artifactBpmn = (HeaderArtifact)_artifact.BpmnElement;

            //Prepare font,size,etc
            Color defaultColor = _artifact.Label.Color;
            //Title
            using (Font fontTitle = new Font(_artifact.Label.FontName, 18F, FontStyle.Bold))
            {
                String diagTitle = _artifactBpmn.Diagram.DisplayName;
                //Author
                using (Font fontHeaderTag = new Font(_artifact.Label.FontName, 8F, FontStyle.Bold))
                {
                    // The labels come from resource strings, each followed by ": ".
                    String authorTitle = PrireNor.PM.Resources.General.PropertiesStrings.Author + ": ";
                    String versionTitle = PrireNor.PM.Resources.General.PropertiesStrings.Version + ": ";
                    String documentationTitle = PrireNor.PM.Resources.General.PropertiesStrings.Documentation + ": ";
                    using (Font fontHeaderValue = new Font(_artifact.Label.FontName, 8F))
                    {
                        String authorValue = _artifactBpmn.Diagram.Author;
                        String versionValue = _artifactBpmn.Diagram.Version;
                        String documentationValue = _artifactBpmn.Diagram.Documentation;
                        XmlNode rootPneNode = document.SelectSingleNode("/svg");
                        //Text for the title
                        float titleHeight = 70f;
                        float adjustY = (titleHeight - stringSizeF(diagTitle, fontTitle).Height) / 2;
                        if (stringHeight(diagTitle, fontTitle, _artifact.Width) > titleHeight)
                        {
                            adjustY = 0;
                        }
                        float firstX = _artifact.X + 5;
                        float firstY = _artifact.Y - 8 + adjustY;
                        rootPneNode.AppendChild(createTextForDestinationRectSVG(document, diagTitle, fontTitle, defaultColor,
                            new RectangleF(firstX, firstY, _artifact.Width, titleHeight)));
                        //Author
                        firstY = _artifact.Y + 70;
                        rootPneNode.AppendChild(createTextForDestinationRectSVG(document, authorTitle, fontHeaderTag,
                                            defaultColor, new RectangleF(firstX, firstY, 75, stringHeight(authorTitle, fontHeaderTag, 75)), StringAlignment.Far));
                        rootPneNode.AppendChild(createTextForDestinationRectSVG(document, authorValue, fontHeaderValue,
                                            defaultColor, new RectangleF(firstX + 100, firstY, _artifact.Width - 125,
                                                             stringSizeF(authorValue, fontHeaderValue).Height * 2)));
                        firstY += 20;
                        rootPneNode.AppendChild(createTextForDestinationRectSVG(document, versionTitle, fontHeaderTag,
                                            defaultColor, new RectangleF(firstX, firstY, 75, stringHeight(versionTitle, fontHeaderTag, 75)), StringAlignment.Far));
                        rootPneNode.AppendChild(createTextForDestinationRectSVG(document, versionValue, fontHeaderValue,
                                            defaultColor, new RectangleF(firstX + 100, firstY, _artifact.Width - 125,
                                                             stringSizeF(versionValue, fontHeaderValue).Height * 2)));
                        firstY += 20;
                        rootPneNode.AppendChild(createTextForDestinationRectSVG(document, documentationTitle, fontHeaderTag,
                            defaultColor, new RectangleF(firstX, firstY, 75, stringHeight(documentationTitle, fontHeaderTag, 75)), StringAlignment.Far));
                        // The documentation value takes the remaining height: with rows at Y + 70,
                        // +90 and +110, that is H − 110 − 25 = H − 135.
                        rootPneNode.AppendChild(createTextForDestinationRectSVG(document, documentationValue, fontHeaderValue,
                                            defaultColor, new RectangleF(firstX + 100, firstY, _artifact.Width - 125, //125 margin.
                                                             _artifact.Height + _artifact.Y - firstY - 25)));
                    }
                }
            }
        }

        #endregion

        #region Shared text measure utilities

        /// <summary>
        /// Measures on a 1x1 bitmap with anti-aliasing and no width limit, so text only breaks at
        /// explicit line breaks. The height is reduced by 2, and every line step that uses this
        /// result inherits the reduction.
        /// </summary>
        public SizeF stringSizeF(string text, Font font)
        {
            SizeF textSizeF = new SizeF(0, 0);
            using (Bitmap MyBitmap = new Bitmap(1, 1))
            using (Graphics graph = Graphics.FromImage(MyBitmap))
            {
                graph.TextRenderingHint = TextRenderingHint.AntiAlias;
                textSizeF = graph.MeasureString(text, font);
            }
            //Substract 2 of the height which is not needed for the given stringsize.
            textSizeF.Height -= 2;
            return textSizeF;
        }
        /// <summary>
        /// Measures with wrapping at the width rounded down to whole pixels, so 80.9 wraps at 80.
        /// Unlike stringSizeF, the height is not reduced by 2. Any exception, including one from
        /// Convert.ToInt32 on a width outside the Int32 range, yields a fixed height of 30.
        /// </summary>
        private float stringHeight(string text, Font font, double textWidth)
        {
            float height = 0;
            try
            {
                using (Bitmap MyBitmap = new Bitmap(1, 1))
                using (Graphics graph = Graphics.FromImage(MyBitmap))
                {
                    graph.TextRenderingHint = TextRenderingHint.AntiAlias;
                    height = graph.MeasureString(text, font, Convert.ToInt32(Math.Floor((double)textWidth))).Height;
                }
            }
            catch (Exception)
            {
                height = 30;
            }

            return height;
        }

        #endregion

        #region Administration

        /// <summary>
        /// A null image yields an empty string. Otherwise the result is "data:image/png;base64,"
        /// followed by the base64 text, matching the PNG format convertImageToBase64 writes.
        /// </summary>
        public static string image_href_constructor(System.Drawing.Image imageToConvert)
        {
            System.Text.StringBuilder b64vr = new System.Text.StringBuilder();

            if (imageToConvert != null)
            {
                b64vr.Append("data:");
                b64vr.Append("image/png");
                b64vr.Append(";base64,");
                b64vr.Append(convertImageToBase64(imageToConvert));
            }

            return b64vr.ToString();
        }

        /// <summary>
        /// Only linearGradient elements directly under the root are visited. Those without x2 get
        /// "160%" and existing values are kept, so repeated calls change nothing further.
        /// </summary>
        private void refreshShapesGradient(SvgDocument document)
        {
            XmlNodeList xmlGradients = document.SelectNodes("/svg/linearGradient");

            foreach (XmlNode xmlGradient in xmlGradients)
            {
                XmlAttribute xmlAttribute = xmlGradient.Attributes["x2"];
                if (xmlAttribute == null)
                {
                    xmlAttribute = document.CreateAttribute("x2");
                    xmlAttribute.Value = "160%";
                    xmlGradient.Attributes.Append(xmlAttribute);
                }
            }
        }

        /// <summary>
        /// The image is re-encoded as PNG into memory whatever its source format, and those bytes
        /// are base64-encoded; the stream is disposed after reading.
        /// </summary>
        private static string convertImageToBase64(Image image)
        {
            string imagenBase64 = string.Empty;

            using (MemoryStream ms = new MemoryStream())
            {
                // Convert Image to byte[]
                image.Save(ms, ImageFormat.Png);
                byte[] imageBytes = ms.ToArray();

                // Convert byte[] to Base64 String
                imagenBase64 = Convert.ToBase64String(imageBytes);
            }

            return imagenBase64;
        }
        #endregion Administration

        #region Shapes creation

        /// <summary>
        /// Defaults: fill decided by BPMN type, a 1-pixel stroke and the element's border colour.
        /// </summary>
        private XmlNode createShapeSVG(SvgDocument document, Element element, string shapePath, double adjustX, double adjustY)
        {
            return createShapeSVG(document, element, shapePath, adjustX, adjustY, false, 1, element.BorderColor);
        }
        private XmlNode createShapeSVG(SvgDocument document, Element element, string shapePath, double adjustX, double adjustY, Color borderColor)
        {
            return createShapeSVG(document, element, shapePath, adjustX, adjustY, false, 1, borderColor);
        }
        private XmlNode createShapeSVG(SvgDocument document, Element element, string shapePath, double adjustX, double adjustY,
            bool forceShapeFill, int borderWidth)
        {
            return createShapeSVG(document, element, shapePath, adjustX, adjustY, forceShapeFill, borderWidth, element.BorderColor);
        }
        /// <summary>
        /// Fill applies only to BaseShape elements. It is forced when forceShapeFill is set, and
        /// otherwise applies to intermediate throw events, end events, and parallel or complex
        /// gateways. Other elements, such as connecting events, are never filled, even when forced.
        /// A filled path uses the border colour for both fill and stroke.
        /// </summary>
        private XmlNode createShapeSVG(SvgDocument document, Element element, string shapePath, double adjustX, double adjustY,
            bool forceShapeFill, int borderWidth, Color borderColor)
        {
            bool shapeFill = false;
            if (element is BaseShape)
            {
                BaseShape bpmnShape = (BaseShape)element;
                GraphicalElementBase bpmnBase = bpmnShape.BpmnElement;

                if (!forceShapeFill)
                {
                    shapeFill = bpmnBase is IntermediateThrowEvent;
                    if (bpmnBase is EndEvent || (bpmnBase is Gateway &&
                        (((Gateway)bpmnBase).ElementType == BusinessEntities.BPMN20.ElementType.ParallelGateway
                        || ((Gateway)bpmnBase).ElementType == BusinessEntities.BPMN20.ElementType.ComplexGateway)))
                    {
                        shapeFill = true;
                    }
                }
                else
                {
                    shapeFill = true;
                }
            }

            XmlNode pathNode = document.CreateNode(XmlNodeType.Element, "path", null);

            //Style
            XmlAttribute auxAttr = document.CreateAttribute("style");
            String borderColorHTML = ColorTranslator.ToHtml(borderColor);
            String filleColorHTML = "none";
            if (shapeFill)
            {
                filleColorHTML = borderColorHTML;
            }
            auxAttr.Value = "fill:" + filleColorHTML + ";stroke:" + borderColorHTML + ";stroke-width:" + borderWidth.ToString()
                                + "px;stroke-linecap:butt;stroke-linejoin:miter;stroke-opacity:1";
            pathNode.Attributes.Append(auxAttr);


            //Definition
            auxAttr = document.CreateAttribute("d");
            auxAttr.Value = shapePath;
            pathNode.Attributes.Append(auxAttr);


            //Transformation of the shape
            auxAttr = document.CreateAttribute("transform");
            float elementX = 0;
            float elementY = 0;
            // The path is translated to the element's position plus the offsets. The position is
            // SolidElement's X and Y, else a connecting event's graphical position, else 0,0.
            // Example: X 120 and Y 40 with offsets -1,-0.5 give translate(119,39.5).
            SolidElement _SolidElement = element as SolidElement;
            if (_SolidElement != null)
            {
                elementX = _SolidElement.X;
                elementY = _SolidElement.Y;
            }
            else
            {
                ConnectingEventShape _ConnectingEventShape = element as ConnectingEventShape;
                if (_ConnectingEventShape != null)
                {
                    elementX = _ConnectingEventShape.GraphicalProperties.X;
                    elementY = _ConnectingEventShape.GraphicalProperties.Y;
                }
            }

            // The float position and double offset add as doubles, then are formatted with commas
            // turned into dots.
            auxAttr.Value = "translate(" + (elementX + adjustX).ToString().Replace(',', '.') + ","
                                                + (elementY + adjustY).ToString().Replace(',', '.') + ")";

            pathNode.Attributes.Append(auxAttr);

            return pathNode;
        }

        #endregion Shapes creation
    }
}
