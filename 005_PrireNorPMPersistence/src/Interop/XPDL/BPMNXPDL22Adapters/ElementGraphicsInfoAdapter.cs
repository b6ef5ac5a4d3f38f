/*
 * Converts a diagram element's graphical properties to an XPDL node graphics record and back.
 * Persist reads the element's GraphicalProperties and writes size, colors and coordinates. It adds
 * extras such as border visibility, formatting, expanded size and text placement only when the
 * compliance flag is off, and the shared FormattingAdapter handles the formatting itself. Load
 * works the other way: it fills a caller-supplied GraphicalProperties from the first
 * NodeGraphicsInfo entry, falls back to a defaults object for missing sizes and colors, and
 * returns that same instance.
 */
using System;
using System.Drawing;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;
using CommonUtil = PrireNor.PM.BusinessEntities.Util.CommonUtil;
using Coordinates = PrireNor.PM.BusinessEntities.XPDL.Coordinates;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters
{
    /// <summary>
    /// Particular adapter that concentrates all the knowledge of how to create and load
    /// a GraphicsInfo element in XPDL.
    /// </summary>
    internal class ElementGraphicsInfoAdapter
    {
        /// <summary>
        /// Decides whether output is limited to the standard XPDL fields; Persist reads it through
        /// an explicit cast to bool.
        /// </summary>
        private readonly XpdlCompliantFlag _xpdlCompliant;
        /// <summary>
        /// Handles the Formatting child in both directions, in Persist when the compliance flag is
        /// off and in Load when the record carries one.
        /// </summary>
        private readonly FormattingAdapter _formattingAdapter;
        
        public ElementGraphicsInfoAdapter(XpdlCompliantFlag xpdlCompliant, FormattingAdapter formattingAdapter)
        {
            _xpdlCompliant = xpdlCompliant;
            _formattingAdapter = formattingAdapter;
        }
        
        /// <summary>
        /// Builds a new NodeGraphicsInfo on every call; element.GraphicalProperties is dereferenced
        /// without a check, so it must be non-null.
        /// </summary>
        public NodeGraphicsInfo Persist(GraphicalElementBase element)
        {
            var xpdlGraphicsInfo = new NodeGraphicsInfo();
            //Common properties
            xpdlGraphicsInfo.ToolId = "PrireNor_Process_Modeler";
            xpdlGraphicsInfo.IsVisible = true;
            xpdlGraphicsInfo.Width = element.GraphicalProperties.Width;
            xpdlGraphicsInfo.WidthSpecified = true;
            xpdlGraphicsInfo.Height = element.GraphicalProperties.Height;
            xpdlGraphicsInfo.HeightSpecified = true;
            // Colors are stored as the signed ARGB integer in decimal text, so opaque white
            // becomes "-1" and opaque black becomes "-16777216".
            xpdlGraphicsInfo.BorderColor = element.GraphicalProperties.BorderColor.ToArgb().ToString();
            xpdlGraphicsInfo.FillColor = element.GraphicalProperties.BackgroundColor.ToArgb().ToString();
            // Cleared first so that in compliant mode the BorderVisible attribute is left out,
            // even though the bool field itself still holds a value.
            xpdlGraphicsInfo.BorderVisibleSpecified = false;
            if (!(bool) _xpdlCompliant)
            {
                xpdlGraphicsInfo.BorderVisible = element.GraphicalProperties.BorderVisible;
                xpdlGraphicsInfo.BorderVisibleSpecified = true;
                xpdlGraphicsInfo.Formatting = _formattingAdapter.Persist(element.GraphicalProperties.Formatting);
                // Expanded size is written only for these two element types; every other type
                // leaves the Expanded attributes unspecified.
                if (element.ElementType == ElementType.ExpandedSubprocess || element.ElementType == ElementType.Collapsed)
                {
                    xpdlGraphicsInfo.Expanded = element.GraphicalProperties.Expanded;
                    xpdlGraphicsInfo.ExpandedSpecified = true;
                    xpdlGraphicsInfo.ExpandedWidth = element.GraphicalProperties.ExpandedWidth;
                    xpdlGraphicsInfo.ExpandedWidthSpecified = true;
                    xpdlGraphicsInfo.ExpandedHeight = element.GraphicalProperties.ExpandedHeight;
                    xpdlGraphicsInfo.ExpandedHeightSpecified = true;
                }
                PointF textLocation = element.GraphicalProperties.TextLocation;

                // PointF.IsEmpty is true only when both X and Y are zero, so a label at exactly
                // (0, 0) is not written, and Load then leaves TextLocation as it was.
                if (!textLocation.IsEmpty)
                {
                    // Convert.ToInt32 rounds to the nearest integer with ties going to even, so
                    // 12.5 is saved as "12" and 13.5 as "14"; fractional text positions are lost
                    // on save.
                    xpdlGraphicsInfo.TextX =
                        Convert.ToInt32(element.GraphicalProperties.TextLocation.X).ToString();
                    xpdlGraphicsInfo.TextY =
                        Convert.ToInt32(element.GraphicalProperties.TextLocation.Y).ToString();
                }

                SizeF textSize = element.GraphicalProperties.TextSize;
                // Skipped only when both width and height are zero; a size such as (40, 0) is
                // still written.
                if (!textSize.IsEmpty)
                {
                    xpdlGraphicsInfo.TextWidth =
                        Convert.ToInt32(element.GraphicalProperties.TextSize.Width).ToString();
                    xpdlGraphicsInfo.TextHeight =
                        Convert.ToInt32(element.GraphicalProperties.TextSize.Height).ToString();
                }
            }

            // Coordinates are written in both modes, outside the compliance branch.
            var coord = new Coordinates();
            coord.XCoordinate = element.GraphicalProperties.X;
            coord.XCoordinateSpecified = true;
            coord.YCoordinate = element.GraphicalProperties.Y;
            coord.YCoordinateSpecified = true;
            
            xpdlGraphicsInfo.Coordinates = coord;

            return xpdlGraphicsInfo;
        }

        
        /// <summary>
        /// Mutates and returns graphicalProperties. defaultGraphicalProperties is read only as a
        /// fallback and must be non-null whenever a size pair is zero or a color string is null. A
        /// null container or a null list leaves graphicalProperties unchanged.
        /// </summary>
        public GraphicalProperties Load(GraphicalProperties graphicalProperties, NodeGraphicsInfos graphicsInfos,
            GraphicalProperties defaultGraphicalProperties, bool viewExpanded = false)
        {
            if (graphicsInfos != null && graphicsInfos.NodeGraphicsInfo != null)
            {
                // Only the first entry is applied: both exit paths at the end of the body break
                // out of the loop, so any later entries are ignored.
                foreach (NodeGraphicsInfo graphicalInfo in graphicsInfos.NodeGraphicsInfo)
                {
                    //Invisible Border
                    if (graphicalInfo.BorderVisibleSpecified)
                    {
                        // When the attribute is absent, the BorderVisible value already on
                        // graphicalProperties is kept.
                        graphicalProperties.BorderVisible = graphicalInfo.BorderVisible;
                    }

                    //If all sizes are 0
                    if (graphicalInfo.Width == 0 && graphicalInfo.Height == 0)
                    {
                        // Defaults apply only when both sides are zero; a record with width 0 and
                        // height 30 keeps 0 by 30.
                        graphicalProperties.Width = defaultGraphicalProperties.Width;
                        graphicalProperties.Height = defaultGraphicalProperties.Height;
                    }
                    else
                    {
                        graphicalProperties.Width = (float) graphicalInfo.Width;
                        graphicalProperties.Height = (float) graphicalInfo.Height;
                    }

                    Color color = Color.Black;
                    if (graphicalInfo.BorderColor == null)
                    {
                        color = defaultGraphicalProperties.BorderColor;
                    }
                    else
                    {
                        color = CommonUtil.GetColor(graphicalInfo.BorderColor, false);
                    }
                           
                    // A parsed or default color whose ARGB value is 0 (fully transparent black)
                    // counts as no color and leaves the current BorderColor in place.
                    if (color.ToArgb() != 0)
                    {
                        graphicalProperties.BorderColor = color;
                    }

                    color = Color.White;
                    if (graphicalInfo.FillColor == null)
                    {
                        color = defaultGraphicalProperties.BackgroundColor;
                    }
                    else
                    {
                        color = CommonUtil.GetColor(graphicalInfo.FillColor, true);
                    }
                            
                    // Same rule for the fill: an ARGB of 0 keeps the existing BackgroundColor.
                    if (color.ToArgb() != 0)
                    {
                        graphicalProperties.BackgroundColor = color;
                    }
                    // Each axis is applied on its own, so a record with only X specified moves the
                    // element horizontally and keeps its Y.
                    if (graphicalInfo.Coordinates != null)
                    {
                        if (graphicalInfo.Coordinates.XCoordinateSpecified)
                        {
                            graphicalProperties.X = (float) graphicalInfo.Coordinates.XCoordinate;
                        }
                        if (graphicalInfo.Coordinates.YCoordinateSpecified)
                        {
                            graphicalProperties.Y = (float) graphicalInfo.Coordinates.YCoordinate;
                        }
                    }
                    // The stored expanded state is used only when all three attributes are
                    // present, which is how Persist writes them.
                    if (graphicalInfo.ExpandedSpecified && graphicalInfo.ExpandedWidthSpecified &&
                        graphicalInfo.ExpandedHeightSpecified)
                    {
                        graphicalProperties.Expanded = graphicalInfo.Expanded;
                        graphicalProperties.ExpandedWidth = (float) graphicalInfo.ExpandedWidth;
                        graphicalProperties.ExpandedHeight = (float) graphicalInfo.ExpandedHeight;
                    }
                    else if (viewExpanded)
                    {
                        // With no stored expanded data but viewExpanded set, the element is marked
                        // expanded and the record's own Width and Height become the expanded size.
                        graphicalProperties.Expanded = viewExpanded;
                        graphicalProperties.ExpandedWidth = (float) graphicalInfo.Width;
                        graphicalProperties.ExpandedHeight = (float) graphicalInfo.Height;
                    }
                    if (graphicalInfo.TextX != null && graphicalInfo.TextY != null)
                    {
                        // Convert.ToSingle parses using the current culture and throws
                        // FormatException for text that is not a number.
                        float textX = (float) Convert.ToSingle(graphicalInfo.TextX);
                        float textY = (float) Convert.ToSingle(graphicalInfo.TextY);
                        // A negative value on either axis resets the label to the origin, so (-5,
                        // 20) becomes (0, 0).
                        if (textX < 0 || textY < 0)
                        {
                            graphicalProperties.TextLocation = new PointF(0, 0);
                        }
                        else
                        {
                            graphicalProperties.TextLocation = new PointF(textX, textY);
                        }
                    }
                    if (graphicalInfo.TextWidth != null && graphicalInfo.TextHeight != null)
                    {
                        float textW = (float) Convert.ToSingle(graphicalInfo.TextWidth);
                        float textH = (float) Convert.ToSingle(graphicalInfo.TextHeight);
                        graphicalProperties.TextSize = new SizeF(textW, textH);
                    }

                    // Formatting is loaded last, after size and colors, and only when the record
                    // carries it.
                    if (graphicalInfo.Formatting == null)
                    {
                        break;
                    }
                    _formattingAdapter.Load(graphicalProperties, graphicalInfo.Formatting);
                    break;
                }
            }
            return graphicalProperties;
        }
    }
}
