/*
 * Maps an XPDL 2.2 PropertyInput element in the XPDL 2.2 namespace. It carries a PropertyId
 * attribute of NMTOKEN type, and any unknown child elements and attributes are kept so that they
 * are written back out.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRootAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class PropertyInput
    {
        [XmlAnyElementAttribute()]
        public XmlElement[] Any;

        [XmlAttributeAttribute(DataType = "NMTOKEN")]
        public string PropertyId;

        [XmlAnyAttributeAttribute()]
        public XmlAttribute[] AnyAttr;
    }
}
