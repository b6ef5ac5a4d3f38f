/*
 * Holds a list of Responsible elements, each written as its own Responsible child, plus unknown
 * content.
 */
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    [XmlRoot(IsNullable = false)]
    public class Responsibles
    {
        [XmlElement("Responsible")]
        public Responsible[] Responsible;

        [XmlAnyElement]
        public System.Xml.XmlElement[] Any;

        [XmlAnyAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
