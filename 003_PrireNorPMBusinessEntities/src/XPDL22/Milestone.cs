/*
 * Maps an XPDL 2.2 Milestone, with its identity and owning pool as attributes and its graphics,
 * documentation and extended attributes as child elements; the Documentation type is taken from
 * the XPDL model namespace.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    using Documentation = PrireNor.PM.BusinessEntities.XPDL.Documentation;

    /// <summary>
    /// A milestone of an XPDL 2.2 pool; it belongs to the pool named by ParentPool.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class Milestone
    {
        [XmlAnyElement]
        public XmlElement[] Any;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string Id;

        [XmlAttribute]
        public string Name;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string ParentPool;

        /// <summary>
        /// Fields without an XML attribute become child elements named after the field, as here and
        /// for Documentation below.
        /// </summary>
        public NodeGraphicsInfos NodeGraphicsInfos;

        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr;

        public Documentation Documentation;

        /// <summary>
        /// Written as an ExtendedAttributes wrapper holding one ExtendedAttribute element per item;
        /// the list starts null, so a milestone read without the wrapper keeps a null list.
        /// </summary>
        [XmlArray(IsNullable = false)]
        [XmlArrayItem("ExtendedAttribute", IsNullable = false)]
        public List<ExtendedAttribute> ExtendedAttributes;
    }
}
