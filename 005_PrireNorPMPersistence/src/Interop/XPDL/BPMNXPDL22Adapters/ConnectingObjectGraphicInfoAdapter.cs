/*
 * Converts the drawing data of a connecting object to and from an XPDL 2.2 connector graphics
 * record. Persist always writes the border color and the bend points. It adds ports, formatting
 * and the text box only when the compliance flag is off. Load rebuilds the object's graphical
 * properties from the first record in the collection, restoring whichever of those fields are
 * present. Formatting in both directions goes through the shared FormattingAdapter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;
using PrireNor.PM.BusinessEntities.Util;
using Coordinates = PrireNor.PM.BusinessEntities.XPDL.Coordinates;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters
{
    class ConnectingObjectGraphicInfoAdapter
    {
        /// <summary>
        /// When this flag is on, Persist writes only the tool id, border color and coordinates, and
        /// leaves the tool-specific ports, formatting and text geometry out.
        /// </summary>
        private readonly XpdlCompliantFlag _xpdlCompliant;
        private readonly FormattingAdapter _formattingAdapter;

        public ConnectingObjectGraphicInfoAdapter(XpdlCompliantFlag xpdlCompliant, FormattingAdapter formattingAdapter)
        {
            _xpdlCompliant = xpdlCompliant;
            _formattingAdapter = formattingAdapter;
        }

        /// <summary>
        /// Returns null for any element that is not an IConnectingObject. Otherwise it returns a
        /// new record stamped with the fixed ToolId.
        /// </summary>
        public ConnectorGraphicsInfo Persist(GraphicalElementBase graphicalElement)
        {
            var connectObj = graphicalElement as IConnectingObject;
            if (connectObj != null)
            {
                var graphicInfo = new ConnectorGraphicsInfo();
                graphicInfo.ToolId = "PrireNor_Process_Modeler";
                // The color is stored as the decimal text of its signed ARGB integer. For example,
                // opaque red 0xFFFF0000 becomes "-65536".
                graphicInfo.BorderColor = graphicalElement.GraphicalProperties.BorderColor.ToArgb().ToString();

                if (!_xpdlCompliant)
                {
                    graphicInfo.FromPort = connectObj.SourcePort;
                    graphicInfo.ToPort = connectObj.TargetPort;

                    graphicInfo.Formatting = _formattingAdapter.Persist(graphicalElement.GraphicalProperties.Formatting);

                    // A text location at (0,0) counts as empty, so no TextX/TextY is written.
                    // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                    // side: 12.6 gives "13" and 12.5 gives "12".
                    if (!graphicalElement.GraphicalProperties.TextLocation.IsEmpty)
                    {
                        graphicInfo.TextX = Convert.ToInt32(graphicalElement.GraphicalProperties.TextLocation.X).ToString();
                        graphicInfo.TextY = Convert.ToInt32(graphicalElement.GraphicalProperties.TextLocation.Y).ToString();
                    }

                    // The size is skipped only when both width and height are zero, just as the
                    // location is skipped at the origin.
                    if (!graphicalElement.GraphicalProperties.TextSize.IsEmpty)
                    {
                        graphicInfo.TextWidth = Convert.ToInt32(graphicalElement.GraphicalProperties.TextSize.Width).ToString();
                        graphicInfo.TextHeight = Convert.ToInt32(graphicalElement.GraphicalProperties.TextSize.Height).ToString();
                    }
                }

                var positionsList = new List<Coordinates>();
                
                // Each point becomes one coordinate pair, in the same order. The Specified flags
                // are set so the serializer emits both values.
                foreach (var point in connectObj.Points)
                {
                    var ptFrom = new Coordinates();

                    ptFrom.XCoordinate = point.X;
                    ptFrom.XCoordinateSpecified = true;

                    ptFrom.YCoordinate = point.Y;
                    ptFrom.YCoordinateSpecified = true;

                    positionsList.Add(ptFrom);
                }
                graphicInfo.Coordinates = positionsList;

                return graphicInfo;
            }
            return null;
        }

        /// <summary>
        /// Reads one connector graphics record into connObj; a null collection or a null record
        /// list leaves only fresh default properties.
        /// </summary>
        public void Load(IConnectingObject connObj, ConnectorGraphicsInfos graphicInfos)
        {
            // Replacing the properties first means no values from an earlier state survive. This
            // happens even when graphicInfos is null.
            connObj.GraphicalProperties = new BusinessEntities.Common.GraphicalProperties();

            if (graphicInfos != null && graphicInfos.ConnectorGraphicsInfo != null)
            {
                // Only the first record is used, because every path through the loop body ends in
                // a break.
                foreach (var connectorGraphicsInfo in graphicInfos.ConnectorGraphicsInfo)
                {
                    // Border color and ports are assigned from every record, so a compliant file
                    // without ports sets them to null.
                    connObj.GraphicalProperties.BorderColor = CommonUtil.GetColor(connectorGraphicsInfo.BorderColor, false);

                    connObj.SourcePort = connectorGraphicsInfo.FromPort;
                    connObj.TargetPort = connectorGraphicsInfo.ToPort;

                    if (connectorGraphicsInfo.Coordinates != null)
                    {
                        var points = new List<PointF>();
                        foreach (var coordinate in connectorGraphicsInfo.Coordinates)
                        {
                            points.Add(new PointF((float)coordinate.XCoordinate, (float)coordinate.YCoordinate));
                        }
                        // An empty list or a single point is ignored, which keeps the object's
                        // current route. With two or more points the route is replaced, and the
                        // element's X/Y is set to the first point. For example, (10,20),(50,20)
                        // gives X=10, Y=20.
                        if (points.Count > 1)
                        {
                            connObj.Points.Clear();
                            connObj.Points.AddRange(points);
                            connObj.GraphicalProperties.X = points[0].X;
                            connObj.GraphicalProperties.Y = points[0].Y;
                        }
                    }
                    
                    // only valid if the file is not xpdl compliant
                    if (connectorGraphicsInfo.TextX != null && connectorGraphicsInfo.TextY != null)
                    {
                        // Convert.ToSingle parses with the current culture and throws a
                        // FormatException on text that is not numeric.
                        var textX = (float)Convert.ToSingle(connectorGraphicsInfo.TextX);
                        var textY = (float)Convert.ToSingle(connectorGraphicsInfo.TextY);
                        // A negative value on either axis resets the whole location to the origin.
                        // For example, (-5, 40) becomes (0, 0), not (0, 40).
                        if (textX < 0 || textY < 0)
                        {
                            connObj.GraphicalProperties.TextLocation = new PointF(0, 0);
                        }
                        else
                        {
                            connObj.GraphicalProperties.TextLocation = new PointF(textX, textY);
                        }
                    }

                    // only valid if the file is not xpdl compliant
                    if (connectorGraphicsInfo.TextWidth != null && connectorGraphicsInfo.TextHeight != null)
                    {
                        // Width and height are read in the opposite order but stored as
                        // SizeF(width, height). Unlike the location, they are not clamped.
                        var textHeight = (float)Convert.ToSingle(connectorGraphicsInfo.TextHeight);
                        var textWidth = (float)Convert.ToSingle(connectorGraphicsInfo.TextWidth);

                        connObj.GraphicalProperties.TextSize = new SizeF(textWidth,textHeight);
                    }

                    // only valid if the file is not xpdl compliant
                    if (connectorGraphicsInfo.Formatting == null)
                        break;

                    _formattingAdapter.Load(connObj.GraphicalProperties, connectorGraphicsInfo.Formatting);

                    break;
                }
            }
        }
    }
}
