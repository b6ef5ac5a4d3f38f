using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using Coordinates = PrireNor.PM.BusinessEntities.XPDL.Coordinates;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class NodeGraphicsInfo
    {
        [XmlElement("Coordinates")]
        public Coordinates Coordinates;

        [XmlAttribute("ToolId")]
        public string ToolId;

        [XmlAttribute("IsVisible")]
        public bool IsVisible;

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

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }
}
