using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRootAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class Limit
    {
        [XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;

        [XmlTextAttribute()]
        public string Value;
    }
}
