/*
 * Holds a list of Association elements, each written as its own Association child, plus unknown
 * content.
 */
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    [XmlRoot(IsNullable = false)]
    public class Associations
    {
        [XmlElement("Association")]
        public Association[] Association;

        [XmlAnyElement]
        public System.Xml.XmlElement[] Any;

        [XmlAnyAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
