/*
 * Maps an XPDL Description element, with its text in Value and any attributes in AnyAttr.
 */
using System.CodeDom.Compiler;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    [XmlRootAttribute(IsNullable=false)]
    public class Description
    {
        
        [XmlAnyAttributeAttribute()]
        public XmlAttribute[] AnyAttr;

        [XmlTextAttribute()]
        public string Value;
    }
}
