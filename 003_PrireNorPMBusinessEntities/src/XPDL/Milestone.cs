/*
 * Maps XPDL milestones to XML. Each Milestone carries its identity, a pool reference, graphics,
 * documentation and extended attributes. Milestones lists them as repeated Milestone elements.
 */
using System.CodeDom.Compiler;
using System.Xml;
using System.Xml.Serialization;
using ExtendedAttribute = PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    [XmlRootAttribute(IsNullable=false)]
    public class Milestone
    {
        [XmlAnyElementAttribute()]
        public XmlElement[] Any;
        
        [XmlAttributeAttribute(DataType="NMTOKEN")]
        public string Id;
        
        [XmlAttributeAttribute()]
        public string Name;
        
        /// <summary>
        /// Typed as a NMTOKEN string, so it stores an identifier rather than an object link.
        /// </summary>
        [XmlAttributeAttribute(DataType="NMTOKEN")]
        public string ParentPool;

		public NodeGraphicsInfos NodeGraphicsInfos;

		[XmlAnyAttributeAttribute()]
        public XmlAttribute[] AnyAttr;

        public Documentation Documentation;

        /// <summary>
        /// Wrapped in an ExtendedAttributes element, which is omitted when the array is null.
        /// </summary>
        [XmlArray(IsNullable=false)]
        public ExtendedAttribute[] ExtendedAttributes;
    }

    [XmlRootAttribute(IsNullable=false)]
    public class Milestones
    {
        [XmlElement("Milestone")]
        public Milestone[] Milestone;

        [XmlAnyElementAttribute()]
        public XmlElement[] Any;
        
        [XmlAnyAttributeAttribute()]
        public XmlAttribute[] AnyAttr;
    }
}
