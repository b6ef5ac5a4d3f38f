/*
 * Holds a list of DataMapping elements, each written as its own DataMapping child, plus unknown
 * content.
 */
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    [XmlRoot(IsNullable = false)]
    public class DataMappings
    {
        [XmlElement("DataMapping")]
        public DataMapping[] DataMapping;

        [XmlAnyElement]
        public System.Xml.XmlElement[] Any;

        [XmlAnyAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
