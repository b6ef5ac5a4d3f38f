/*
 * Describes where and how one node is drawn: its position through the Coordinates child, its size,
 * lane and page placement, colours, shape, expansion state and label box. XmlSerializer reads and
 * writes all of it. Optional numeric and boolean attributes use the serializer's XxxSpecified
 * pattern, so a caller must set the matching flag for the value to reach the XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    /// <summary>XPDL 2.1 form of NodeGraphicsInfo (no namespace: the 2.1 readers strip the XPDL 2.1 xmlns before loading).</summary>
    [Serializable()]
    [XmlRoot(IsNullable = false)]
    public class NodeGraphicsInfo
    {
        [XmlElement("Coordinates")]
        public Coordinates Coordinates;

        [XmlAttribute("ToolId")]
        public string ToolId;

        [XmlAttribute("IsVisible")]
        public bool IsVisible;

        /// <summary>
        /// Sets IsVisible to true before the serializer fills any member, so a node whose XML has
        /// no IsVisible attribute reads back as visible. IsVisible has no Specified flag, so it is
        /// always written.
        /// </summary>
        public NodeGraphicsInfo()

        {

            this.IsVisible = true;

        }

        [XmlAttribute("Page")]
        public string Page;

        [XmlAttribute("PageId")]
        public string PageId;

        [XmlAttribute("LaneId")]
        public string LaneId;

        [XmlAttribute("Height")]
        public double Height;

        [XmlAttribute("Width")]
        public double Width;

        [XmlAttribute("BorderColor")]
        public string BorderColor;

        [XmlAttribute("FillColor")]
        public string FillColor;

        [XmlAttribute("Shape")]
        public string Shape;

        [XmlElement("Formatting")]
        public XPDL22.Font Formatting;

        /// <summary>
        /// Height is written only when this flag is true. For example, Height 40 with
        /// HeightSpecified false produces no Height attribute, and reading sets the flag only when
        /// the attribute is present.
        /// </summary>
        [XmlIgnore()]
        public bool HeightSpecified;

        [XmlIgnore()]
        public bool WidthSpecified;

        [XmlAttribute("BorderVisible")]
        public bool BorderVisible;

        [XmlIgnore()]
        public bool BorderVisibleSpecified;

        [XmlAttribute("Expanded")]
        public bool Expanded;

        [XmlIgnore()]
        public bool ExpandedSpecified;

        [XmlAttribute("ExpandedWidth")]
        public double ExpandedWidth;

        [XmlIgnore()]
        public bool ExpandedWidthSpecified;

        [XmlAttribute("ExpandedHeight")]
        public double ExpandedHeight;

        [XmlIgnore()]
        public bool ExpandedHeightSpecified;

        /// <summary>
        /// The label box values are plain strings passed through as they are, with no numeric
        /// parsing.
        /// </summary>
        [XmlAttribute("TextX")]
        public string TextX;

        [XmlAttribute("TextY")]
        public string TextY;

        [XmlAttribute("TextWidth")]
        public string TextWidth;

        [XmlAttribute("TextHeight")]
        public string TextHeight;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }
}
