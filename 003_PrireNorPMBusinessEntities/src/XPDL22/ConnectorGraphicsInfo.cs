/*
 * Holds drawing data for a connector: end ports, tool and page ids, style and colors, font
 * formatting, the coordinate path, text placement and visibility, with unknown elements and
 * attributes kept. The Coordinates type comes from the XPDL namespace through an alias.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using Coordinates = PrireNor.PM.BusinessEntities.XPDL.Coordinates;
namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ConnectorGraphicsInfo
    {
        /// <summary>
        /// Stays null until Coordinates is read or set.
        /// </summary>
        private List<Coordinates> _coordinates;
        [XmlAttribute()]
        public string FromPort;
        [XmlAttribute()]
        public string ToPort;
        public Font Formatting;
        [XmlAnyElement()]
        public System.Xml.XmlElement[] Any;
        /// <summary>
        /// ToolId, Page and PageId are declared with the xsd NMTOKEN type, not plain strings.
        /// </summary>
        [XmlAttribute(DataType = "NMTOKEN")]
        public string ToolId;
        [XmlAttribute(DataType = "NMTOKEN")]
        public string Page;
        [XmlAttribute(DataType = "NMTOKEN")]
        public string PageId;
        [XmlAttribute()]
        public string Style;
        [XmlAttribute()]
        public string BorderColor;
        [XmlAttribute()]
        public string FillColor;
        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        /// <summary>
        /// Each point is written as its own Coordinates element in list order. The getter creates
        /// an empty list when none exists, so it never returns null.
        /// </summary>
        [XmlElement("Coordinates")]
        public List<Coordinates> Coordinates
        {
            get
            {
                if ((_coordinates == null))
                {
                    _coordinates = new List<Coordinates>();
                }
                return _coordinates;
            }
            set
            {
                _coordinates = value;
            }
        }
        /// <summary>
        /// Text position and size are kept as strings, so their values are never parsed or checked
        /// as numbers.
        /// </summary>
        [XmlAttribute("TextX")]
        public string TextX { get; set; }
        [XmlAttribute("TextY")]
        public string TextY { get; set; }
        [XmlAttribute("TextWidth")]
        public string TextWidth { get; set; }
        [XmlAttribute("TextHeight")]
        public string TextHeight { get; set; }
        /// <summary>
        /// A missing attribute reads as true, and a true value is not written.
        /// </summary>
        [XmlAttribute()]
        [DefaultValue(true)]
        public bool IsVisible = true;
    }
}
