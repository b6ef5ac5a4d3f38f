using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Xml;

using Crainiate.ERM4;
using Crainiate.ERM4.Svg;

using System.Drawing.Drawing2D;

using PrireNor.PM.UI.Shapes20;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities;

namespace PrireNor.PM.UI.Logic
{
    /// <summary>
    /// This class is the responsable of create the lines information in SVG
    /// </summary>
    public class SvgPrireNorLineFormatter : LineFormatter
    {
        /// <summary>
        /// Write the element into the SVG document. Generates a LINE element in SVG with
        /// the information specified in the model.
        /// </summary>
        /// <param name="document">Document that will receive the marker</param>
        /// <param name="element">Element to be exported</param>
        public override void WriteElement(SvgDocument document, Element element)
        {
            //Gets the Connector from the model
            Line line = (Line)element;
            // This is null when the element is not a ConnectingShape; every later use of it is
            // guarded, but the cast in createLineText and createPolylineConnector is not.
            ConnectingShape connectingShape = element as ConnectingShape;

            // Sets the style attribute for the line
            string lineSvgStyle = this.createLineStyle(line, 0.1f);

            // Message links are drawn without direction marker
            bool lineShadowIsDirectionMarker = true;
            // Message links keep no arrowhead on either the shadow or the real polyline, because
            // the same flag is passed to both.
            if (connectingShape != null && connectingShape.BpmnConnectingObjectType == ConnectingObjectType.MessageFlow)
            {
                lineShadowIsDirectionMarker = false;
            }

            // Gets the canvas node
            XmlNode target = document.SelectSingleNode("/svg");

            // Creates the marker with shadow for the line
            XmlNode shadowMarker = document.SelectSingleNode("/svg/defs/marker[@id='defMarkerShadow']");

            // The marker definitions are shared by every line in the document, so each is created
            // only on the first line exported and looked up by id afterwards.
            if (shadowMarker == null)
            {
                // This assumes the document already has a defs node under svg; if it does not,
                // AppendChild is called on null.
                XmlNode defsElement_default = document.SelectSingleNode("/svg/defs");
                shadowMarker = this.createArrowLineMarkerDef(document, true);
                defsElement_default.AppendChild(shadowMarker);
            }

            // Creates the marker for the line
            XmlNode marker = document.SelectSingleNode("/svg/defs/marker[@id='defMarker']");

            if (marker == null)
            {
                XmlNode defsElement_shadow = document.SelectSingleNode("/svg/defs");
                marker = this.createArrowLineMarkerDef(document, false);
                defsElement_shadow.AppendChild(marker);
            }

            // Creates the polyline for the shadow connector
            XmlNode shadowLine = this.createPolylineConnector(document, line, lineSvgStyle,
                         lineShadowIsDirectionMarker, true);

            // Appends the connector with shadow at the beginning to create the shadow effect
            if (target.FirstChild != null)
            {
                // Inserting the shadow as the first child of the canvas makes everything exported
                // later paint over it, which gives the shadow effect.
                target.InsertBefore(shadowLine, target.FirstChild);
            }
            else
            {
                target.AppendChild(shadowLine);
            }

            // Creates the polyline for connector
            lineSvgStyle = this.createLineStyle(line, 1f);
            // The real line is drawn at opacity 1 and appended last, so it sits above its own
            // shadow, which uses opacity 0.1.
            XmlNode connArrowLineSVG = this.createPolylineConnector(document, line, lineSvgStyle, lineShadowIsDirectionMarker, false);
            target.AppendChild(connArrowLineSVG);

            // Special cases for connectors in intermediate events (message, timer, escalation, conditional)
            SvgPrireNorShapeFormatter shapeFormatter = new SvgPrireNorShapeFormatter();
            // Only connectors that carry an event detail marker get an event icon; the icon is
            // chosen by its event definition type.
            ConnectingEventShape connEvent = element as ConnectingEventShape;
            if (connEvent != null && connEvent.EventDetailMarker != null)
            {
                XmlNode svgContent = null;

                switch (connEvent.EventDetailMarker.EventDefinitionType)
                {
                    case EventDefinitionType.Message:
                        svgContent = shapeFormatter.createMessageSVG(document, element);
                        break;

                    case EventDefinitionType.Timer:
                        svgContent = shapeFormatter.createTimerSVG(document, element);
                        break;

                    case EventDefinitionType.Escalation:
                        svgContent = shapeFormatter.createEscalationSVG(document, element);
                        break;

                    case EventDefinitionType.Conditional:
                        svgContent = shapeFormatter.createConditionalSVG(document, element);
                        break;

                    case EventDefinitionType.Error:
                        svgContent = shapeFormatter.createErrorEndSVG(document, element);
                        break;

                    case EventDefinitionType.Cancel:
                        svgContent = shapeFormatter.createCancelEndSVG(document, element);
                        break;

                    case EventDefinitionType.Compensate:
                        svgContent = shapeFormatter.createCompensateSVG(document, element);
                        break;

                    case EventDefinitionType.Signal:
                        svgContent = shapeFormatter.createSignalSVG(document, element);
                        break;

                    case EventDefinitionType.Multiple:
                        // This cast assumes that a Multiple marker on a connecting event always
                        // belongs to a CatchEvent; any other event type throws
                        // InvalidCastException here.
                        bool isParallelMultiple = ((CatchEvent)((ConnectingEventShape)element).BpmnEvent).IsParallelMultiple;

                        if (!isParallelMultiple)
                        {
                            svgContent = shapeFormatter.createMultipleSVG(document, element);
                        }
                        else
                        {
                            svgContent = shapeFormatter.createParallelMultipleSVG(document, element);
                        }
                        break;
                    // None, and any type not listed here, leaves svgContent null, so no icon is
                    // appended.
                    case EventDefinitionType.None:
                        break;
                }

                if (svgContent != null)
                {
                    target.AppendChild(svgContent);
                }
            }

            // Creates the text associated to the line
            target.AppendChild(this.createLineText(document, element, shapeFormatter));

            // Default indicator only applies to sequence connector
            if (connectingShape != null)
            {
                // The default and conditional markers are placed from the first segment only, at
                // the source end of the line.
                if (connectingShape.IsDefault)
                {
                    target.AppendChild(this.createDefaultIndicator(document,
                                connectingShape, shapeFormatter));
                }

                // Create indicator wether this connector is conditional or not
                if (connectingShape.IsConditional)
                {
                    target.AppendChild(this.createIsConditionalMarker(document, connectingShape));
                }
            }
        }

        #region Private methods

        /// <summary>
        /// Creates the svg node that indicates if a intermediate node is going in the default path.
        /// </summary>
        /// <param name="document">Document that will be append with the information</param>
        /// <param name="connectingShape">Connecting shape</param>
        /// <returns>Node default indicator</returns>
        private XmlNode createDefaultIndicator(SvgDocument document, ConnectingShape connectingShape, SvgPrireNorShapeFormatter shapeFormatter)
        {
            XmlNode defaultIndicator = null;

            // Only the first two points are read, so the line must have at least two points. A
            // segment is treated as horizontal only when both Y values are exactly equal; anything
            // else is drawn as vertical.
            PointF source = (PointF)connectingShape.Points[0];
            PointF destination = (PointF)connectingShape.Points[1];

            //Horizontal lines
            if (source.Y == destination.Y)
            {
                if (source.X < destination.X)
                {
                    // This is a short slash from offset 5 to 15 along the line, going the way the
                    // line runs. For example, a source at (100,50) going right gives a slash from
                    // (105,45) to (115,55).
                    defaultIndicator = shapeFormatter.createLineSVG(
                        source.X + 5, source.Y - 5, source.X + 15, source.Y + 5,
                        (int)connectingShape.BorderWidth, document, connectingShape);
                }
                else
                {
                    defaultIndicator = shapeFormatter.createLineSVG(
                        source.X - 15, source.Y - 5, source.X - 5, source.Y + 5,
                        (int)connectingShape.BorderWidth, document, connectingShape);
                }
            }
            else
            {
                //Vertical lines

                // Check wether or the direction marker is to the left or to the right
                if (source.Y < destination.Y)
                {
                    defaultIndicator = shapeFormatter.createLineSVG(
                        source.X - 5, source.Y + 15, source.X + 5, source.Y + 5,
                        (int)connectingShape.BorderWidth, document, connectingShape);
                }
                else
                {
                    defaultIndicator = shapeFormatter.createLineSVG(
                        source.X - 5, source.Y - 5, source.X + 5, source.Y - 15,
                        (int)connectingShape.BorderWidth, document, connectingShape);
                }
            }

            return defaultIndicator;
        }

        /// <summary>
        /// Gets a style string for the connector
        /// </summary>
        /// <param name="line">Line to get information</param>
        /// <param name="opacy">Opacity for the connector</param>
        /// <returns>Style string</returns>
        private string createLineStyle(Line line, float opacy)
        {
            // The decimal comma is replaced by a dot because ToString uses the current culture,
            // and SVG needs dots. For example, a width of 1,5 in a comma locale is written as 1.5.
            string result = "stroke:#000000;" + "stroke-width:" + line.BorderWidth.ToString().Replace(',', '.') + ";" +
                "fill:none;" + "stroke-opacity:" + opacy.ToString().Replace(',', '.') + ";";

            // Dot and Dash give different dash patterns; every other DashStyle is drawn solid.
            if (line.BorderStyle == DashStyle.Dot)
            {
                result = result + "stroke-dasharray:2,2;";
            }

            if (line.BorderStyle == DashStyle.Dash)
            {
                result = result + "stroke-dasharray:3,1;";
            }

            return result;
        }

        /// <summary>
        ///  Creates the marker for the line. It has the orientation and other special
        ///  characteristics
        /// </summary>
        /// <param name="document">Document that will receive the marker</param>
        /// <param name="isShadow">Indicates if the marker is going to be used with shadow</param>
        /// <returns>Node created for the marker</returns>
        private XmlNode createArrowLineMarkerDef(SvgDocument document, bool isShadow)
        {
            float markerOpacity = 1;
            // The ids built here must match the url(#defMarker) and url(#defMarkerShadow)
            // references in createPolylineConnector and the lookups in WriteElement.
            string markerId = "defMarker";

            if (isShadow)
            {
                markerOpacity = 0.1f;
                markerId = markerId + "Shadow";
            }

            // Creates the marker node
            XmlNode result = document.CreateNode(XmlNodeType.Element, "marker", null);

            XmlAttribute nAttribute = document.CreateAttribute("id");
            nAttribute.Value = markerId;
            result.Attributes.Append(nAttribute);

            nAttribute = document.CreateAttribute("viewbox");
            nAttribute.Value = "0 0 10 8";
            result.Attributes.Append(nAttribute);

            // With refX 10 and refY 4, the anchor point is the right middle of the 10 by 8 box, so
            // the arrowhead sits on the end of the line. Because markerUnits is strokeWidth, it
            // scales with the line width.
            nAttribute = document.CreateAttribute("refX");
            nAttribute.Value = "10";
            result.Attributes.Append(nAttribute);

            nAttribute = document.CreateAttribute("refY");
            nAttribute.Value = "4";
            result.Attributes.Append(nAttribute);

            nAttribute = document.CreateAttribute("markerUnits");
            nAttribute.Value = "strokeWidth";
            result.Attributes.Append(nAttribute);

            nAttribute = document.CreateAttribute("markerWidth");
            nAttribute.Value = "10";
            result.Attributes.Append(nAttribute);

            nAttribute = document.CreateAttribute("markerHeight");
            nAttribute.Value = "8";
            result.Attributes.Append(nAttribute);

            nAttribute = document.CreateAttribute("orient");
            nAttribute.Value = "auto";
            result.Attributes.Append(nAttribute);

            nAttribute = document.CreateAttribute("fill");
            nAttribute.Value = "#000000";
            result.Attributes.Append(nAttribute);

            nAttribute = document.CreateAttribute("fill-opacity");
            nAttribute.Value = markerOpacity.ToString().Replace(',', '.');
            result.Attributes.Append(nAttribute);

            // Creates the path to draw the triangle
            XmlNode pathElement = document.CreateNode(XmlNodeType.Element, "path", null);

            // Specifies the way that the tringle will be filled
            nAttribute = document.CreateAttribute("fill-rule");
            nAttribute.Value = "evenodd";
            pathElement.Attributes.Append(nAttribute);

            // Specifies the point coordinates to draw the tringle
            nAttribute = document.CreateAttribute("d");
            // The tip is at (9,4), with a notch back to (3,4) between the two barbs, so the
            // arrowhead has a swept-back shape instead of a plain triangle.
            nAttribute.Value = "M 9,4 L 1,9 L 3,4 L 1,-1 Z ";
            pathElement.Attributes.Append(nAttribute);

            result.AppendChild(pathElement);

            return result;
        }

        /// <summary>
        /// Creates the XMl node for the polyline associate to the connector
        /// </summary>
        /// <param name="document">Document to append the information</param>
        /// <param name="line">Line represented by this polyline</param>
        /// <param name="lineSvgStyle">Style of the line</param>
        /// <param name="createDirMarkerLine">Indicates if the lines will have direction marker at the end</param>
        /// <param name="isShadow">Indicates if the connector is a shadow</param>
        /// <returns>The XMl node for the polyline</returns>
        private XmlNode createPolylineConnector(SvgDocument document, Line line, string lineSvgStyle, bool createDirMarkerLine, bool isShadow)
        {
            // Stores the top-left point of the line element
            float lineTop = ((PointF)line.Points[0]).X;
            // Despite the names, lineTop holds the smallest X and lineLeft holds the smallest Y
            // over all points. Together they are used as the translate offset.
            float lineLeft = ((PointF)line.Points[0]).Y;

            foreach (PointF point in line.Points)
            {
                if (point.X < lineTop)
                {
                    lineTop = point.X;
                }
                if (point.Y < lineLeft)
                {
                    lineLeft = point.Y;
                } 
            }

            // Gets direction marker for the line
            string markerEndUrl = "url(#defMarker)";

            // ********** Creates polyline element **********
            // Creates the polyline element that represents the model line
            XmlNode polyline = document.CreateNode(XmlNodeType.Element, "polyline", null);

            // Sets the unique id for the shape
            XmlAttribute idattr = document.CreateAttribute("id");
            // A new Guid is used for each polyline, so ids never repeat between exports. The
            // shadow gets the same kind of id with Shadow appended.
            idattr.Value = Guid.NewGuid().ToString();

            if (isShadow)
            {
                // Offset position between the original connector and the shadow connector
                idattr.Value += "Shadow";
                // Only the shadow is shifted, by the layer's shadow offset, so it shows just
                // beside the real line.
                lineTop += line.Layer.ShadowOffset.X;
                lineLeft += line.Layer.ShadowOffset.Y;
				
                markerEndUrl = "url(#defMarkerShadow)";
            }

            // Create style for each polyline element
            polyline.Attributes.Append(idattr);
            XmlAttribute polylinestyleattr = document.CreateAttribute("style");
            polylinestyleattr.Value = lineSvgStyle;
            polyline.Attributes.Append(polylinestyleattr);

            // The points coordinates in the line. Gets the inner path of the line
            GraphicsPath line_path = ((ConnectingShape)line).GetPath();

            // Copies each point in the whole path to the points attribute
            StringBuilder pointCoords = new StringBuilder();

            // The points come from the connector's full GraphicsPath, not from line.Points, so any
            // extra points in that path are written too. The cast to ConnectingShape throws for a
            // plain Line.
            foreach (PointF point in line_path.PathPoints)
            {
                pointCoords.Append(point.X.ToString().Replace(',', '.'));
                pointCoords.Append(",");
                pointCoords.Append(point.Y.ToString().Replace(',', '.'));
                pointCoords.Append(" ");
            }

            XmlAttribute polylinepointsContentAttr = document.CreateAttribute("points");
            polylinepointsContentAttr.Value = pointCoords.ToString();

            polyline.Attributes.Append(polylinepointsContentAttr);

            // Specification drawing of the line (style of visualization of line)
            // Add information to draw correct line for remarking this connector
            if (createDirMarkerLine)
            {
                XmlAttribute polylineStyleArrowMarkerEndAttr = document.CreateAttribute("marker-end");
                polylineStyleArrowMarkerEndAttr.Value = markerEndUrl;
                polyline.Attributes.Append(polylineStyleArrowMarkerEndAttr);
            }

            // Set transform translate for all visual elements first level
            XmlAttribute svgTranslateAttr = document.CreateAttribute("transform");

            // The polyline points are written as they come, and on top of that the whole polyline
            // is translated by the minimum X and Y. The rendered position therefore depends on
            // both.
            svgTranslateAttr.Value = "translate(" + lineTop.ToString().Replace(',', '.') +
                "," + lineLeft.ToString().Replace(',', '.') + ")";

            polyline.Attributes.Append(svgTranslateAttr);

            return polyline;
        }

        /// <summary>
        /// Creates the svg node that represents the line text
        /// </summary>
        /// <param name="document">Document to append the information</param>
        /// <param name="element">Element to build the information</param>
        /// <param name="shapeFormatter">Utility class to help building the svg information</param>
        /// <returns>Node for the line text</returns>
        private XmlNode createLineText(SvgDocument document, Element element, SvgPrireNorShapeFormatter shapeFormatter)
        {
            ConnectingShape connectingShape = (ConnectingShape)element;

            TextLabel connectorLabelText = connectingShape.Label;

            float posx = 0;
            float posy = 0;
            int middleSegment = 0;

            // Calculated according to the middle segment
            if (connectingShape.Points.Count % 2 == 0)
            {
                middleSegment = connectingShape.Points.Count / 2 - 1;

                var sourcePoint = (PointF)connectingShape.Points[middleSegment];
                var destinationPoint = (PointF)connectingShape.Points[middleSegment + 1];

                bool invertX = destinationPoint.X < sourcePoint.X;
                bool invertY = destinationPoint.Y < sourcePoint.Y;

                float invertFactor_x = 1;
                float invertFactor_y = 1;

                // The label offset is flipped on each axis where the middle segment runs
                // backwards, so the label stays on the same side of the line relative to its
                // direction.
                if (invertX)
                {
                    invertFactor_x = -1;
                }

                if (invertY)
                {
                    invertFactor_y = -1;
                }

                float labelLocation_x = connectingShape.GetLabelLocation().X * invertFactor_x;
                float labelLocation_y = connectingShape.GetLabelLocation().Y * invertFactor_y;

                //Fixed when the line is horizontal, the y should not be affected. Same when vertical
                if (destinationPoint.X == sourcePoint.X)
                {
                    labelLocation_x = 0;
                }

                if (destinationPoint.Y == sourcePoint.Y)
                {
                    labelLocation_y = 0;
                }

                posx = ((PointF)connectingShape.Points[middleSegment]).X + labelLocation_x;
                posy = ((PointF)connectingShape.Points[middleSegment]).Y + labelLocation_y;
            }
            else
            {
                // Calculated according to the middle point
                middleSegment = Convert.ToInt32(Math.Floor((float)(connectingShape.Points.Count / 2)));
                posx = ((PointF)connectingShape.Points[middleSegment]).X;
                posy = ((PointF)connectingShape.Points[middleSegment]).Y;
            }

            // Move the text to the conector middle
            posy = posy + shapeFormatter.stringSizeF(connectorLabelText.Text, connectorLabelText.Font).Height;

            XmlNode lineText = shapeFormatter.createSingleTextSVG(document, connectorLabelText.Text, connectorLabelText.Font,
                connectorLabelText.Color, posx, posy);

            return lineText;
        }

        /// <summary>
        /// Creates a xml node that represents the "is condtional" indication of the connector
        /// </summary>
        /// <param name="document">Document to append the information</param>
        /// <param name="connectingShape">Line to build the information</param>
        /// <returns>Node created</returns>
        private XmlNode createIsConditionalMarker(SvgDocument document, ConnectingShape connectingShape)
        {
            XmlNode path = document.CreateNode(XmlNodeType.Element, "path", null);
            string borderColor = System.Drawing.ColorTranslator.ToHtml(connectingShape.BorderColor);
            string createdPath = string.Empty;
            List<PointF> points = new List<PointF>();
            // As with the default indicator, only the first segment is read, and exact Y equality
            // decides whether it counts as horizontal.
            PointF sourcePoint = (PointF)connectingShape.Points[0];
            PointF destinationPoint = (PointF)connectingShape.Points[1];

            //Horizontal connectors
            if (sourcePoint.Y == destinationPoint.Y)
            {
                if (sourcePoint.X < destinationPoint.X)
                {
                    // These are the corners of a diamond 16 long and 8 wide, measured from the
                    // source point and stretching along the line's direction.
                    points.Add(new PointF(0, 0));
                    points.Add(new PointF(8, -4));
                    points.Add(new PointF(16, 0));
                    points.Add(new PointF(8, 4));
                }
                else
                {
                    points.Add(new PointF(0, 0));
                    points.Add(new PointF(-8, -4));
                    points.Add(new PointF(-16, 0));
                    points.Add(new PointF(-8, 4));
                }
            }
            else
            {
                //Vertical connectors

                // Check wether or the direction marker is to the left or to the right
                if (sourcePoint.Y < destinationPoint.Y)
                {
                    points.Add(new PointF(0, 0));
                    points.Add(new PointF(-4, 8));
                    points.Add(new PointF(0, 16));
                    points.Add(new PointF(4, 8));
                }
                else
                {
                    points.Add(new PointF(0, 0));
                    points.Add(new PointF(-4, -8));
                    points.Add(new PointF(0, -16));
                    points.Add(new PointF(4, -8));
                }
            }

            createdPath = this.diamond_d_Constructor(sourcePoint, points);

            // Sets the unique id for the shape
            XmlAttribute idAttr = document.CreateAttribute("id");
            idAttr.Value = Guid.NewGuid().ToString() + "IsConditional";
            path.Attributes.Append(idAttr);

            // The points coordinates in the shape
            XmlAttribute dAttr = document.CreateAttribute("d");
            dAttr.Value = createdPath;
            path.Attributes.Append(dAttr);

            // Specify the style for the way of displaying this path.
            XmlAttribute styleAttr = document.CreateAttribute("style");
            styleAttr.Value = "fill:#ffffff;" +
                              "stroke:" + borderColor + ";" +
                              "stroke-width:" + connectingShape.BorderWidth.ToString().Replace(',', '.') + "px;" +
                              "stroke-linecap:butt;" +
                              "stroke-linejoin:miter;" +
                              "stroke-opacity:1;" +
                              "fill-opacity:1";
            path.Attributes.Append(styleAttr);

            return path;
        }

        /// <summary>
        /// Builds the "d" coordinates for a diamond based in its referenceposition and its points
        /// </summary>
        /// <param name="referencePoint">Reference point</param>
        /// <param name="points">Points to build the diamon</param>
        /// <returns>"d" coordinates for the diamond</returns>
        private string diamond_d_Constructor(PointF referencePoint, List<PointF> points)
        {
            StringBuilder d = new StringBuilder();

            // Any list that does not have exactly four points produces an empty d attribute.
            if (points.Count == 4)
            {
                d.Append("M ");
                d.Append((referencePoint.X + points[0].X).ToString().Replace(',', '.'));
                d.Append(",");
                d.Append((referencePoint.Y + points[0].Y).ToString().Replace(',', '.'));
                d.Append(" ");
                d.Append((referencePoint.X + points[1].X).ToString().Replace(',', '.'));
                d.Append(",");
                d.Append((referencePoint.Y + points[1].Y).ToString().Replace(',', '.'));
                d.Append(" ");
                d.Append((referencePoint.X + points[2].X).ToString().Replace(',', '.'));
                d.Append(",");
                d.Append((referencePoint.Y + points[2].Y).ToString().Replace(',', '.'));
                d.Append(" ");
                d.Append((referencePoint.X + points[3].X).ToString().Replace(',', '.'));
                d.Append(",");
                d.Append((referencePoint.Y + points[3].Y).ToString().Replace(',', '.'));
                d.Append(" z");
            }

            return d.ToString();
        }
        #endregion
    }
}
