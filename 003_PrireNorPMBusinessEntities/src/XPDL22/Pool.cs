/*
 * Maps an XPDL 2.2 pool to XML in the XPDL 2.2 namespace. Lanes, graphics and milestones are child
 * elements. The identity, the process and participant references, the orientation and the
 * multi-instance bounds are attributes. The orientation enum comes from the older XPDL namespace
 * by alias.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using PoolOrientation = PrireNor.PM.BusinessEntities.XPDL.PoolOrientation;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRootAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class Pool
    {
        public Lanes Lanes;

        public Object Object;

        public NodeGraphicsInfos NodeGraphicsInfos;

        public Milestones Milestones;

        [XmlAnyElementAttribute()]
        public XmlElement[] Any;

        [XmlAttributeAttribute(DataType = "NMTOKEN")]
        public string Id;

        [XmlAttributeAttribute()]
        public string Name;

        [XmlAttributeAttribute()]
        [DefaultValueAttribute(PoolOrientation.HORIZONTAL)]
        public PoolOrientation Orientation;

        [XmlAttributeAttribute(DataType = "NMTOKEN")]
        public string Process;

        [XmlAttributeAttribute(DataType = "NMTOKEN")]
        public string Participant;

        /// <summary>
        /// Has no declared default, so it is always written, even when false.
        /// </summary>
        [XmlAttributeAttribute()]
        public bool BoundaryVisible;

        [XmlAttributeAttribute()]
        [DefaultValueAttribute(false)]
        public bool MainPool;

        [XmlAttributeAttribute()]
        [DefaultValueAttribute(false)]
        public bool MultiInstance;

        /// <summary>
        /// Initialized to 1 to match its declared default, so 1 is omitted on writing and a missing
        /// attribute reads back as 1. MinimumMultiInstance is likewise omitted when 0.
        /// </summary>
        [XmlAttributeAttribute()]
        [DefaultValueAttribute(1)]
        public int MaximumMultiInstance = 1;

        [XmlAttributeAttribute()]
        [DefaultValueAttribute(0)]
        public int MinimumMultiInstance;

        [XmlAnyAttributeAttribute()]
        public XmlAttribute[] AnyAttr;
    }
}
