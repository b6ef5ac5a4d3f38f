/*
 * Maps a DataFields container for XmlSerializer: each DataField appears as a repeated DataField
 * element directly inside it, with no extra wrapper, and unrecognised content goes to Any and
 * AnyAttr.
 */
namespace PrireNor.PM.BusinessEntities.XPDL 
{
    using System.Xml.Serialization;
    using System.Xml;

    [System.Xml.Serialization.XmlRootAttribute(IsNullable=false)]
    public class DataFields {
        
        [System.Xml.Serialization.XmlElementAttribute("DataField")]
        public DataField[] DataField;
        
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;
        
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
