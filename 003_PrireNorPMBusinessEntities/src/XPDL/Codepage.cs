/*
 * XPDL Codepage element: the text is the value and its attributes are kept unparsed.
 */
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    [XmlRoot(IsNullable = false)]
    public class Codepage
    {
        [XmlAnyAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;
        [XmlText]
        public string Value;
    }
}
