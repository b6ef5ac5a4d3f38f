#pragma warning disable 1591

namespace PrireNor.PM.BusinessEntities.XPDL
{
    /// <remarks/>
    [System.Xml.Serialization.XmlRootAttribute(IsNullable=false)]
    public class Pool
    {
        /// <remarks/>
        public Lanes Lanes;

        /// <remarks/>
        public Object Object;

        /// <remarks/>
        public NodeGraphicsInfos NodeGraphicsInfos;

        /// <remarks/>
        public Milestones Milestones;

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "NMTOKEN")]
        public string Id;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(PoolOrientation.HORIZONTAL)]
        public PoolOrientation Orientation;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "NMTOKEN")]
        public string Process;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "NMTOKEN")]
        public string Participant;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool BoundaryVisible;

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
