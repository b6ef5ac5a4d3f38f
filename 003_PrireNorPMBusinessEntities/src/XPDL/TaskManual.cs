/*
 * Maps an XPDL TaskManual element that holds a Performers child, whose type comes from XPDL22 by
 * alias, plus any extra elements and attributes.
 */
using System.CodeDom.Compiler;
using System.Xml;
using System.Xml.Serialization;
using Performers = PrireNor.PM.BusinessEntities.XPDL22.Performers;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    [XmlRootAttribute(IsNullable=false)]
    public class TaskManual
    {
        public Performers Performers;

        [XmlAnyElementAttribute()]
        public XmlElement[] Any;
        
        [XmlAnyAttributeAttribute()]
        public XmlAttribute[] AnyAttr;
    }
}
