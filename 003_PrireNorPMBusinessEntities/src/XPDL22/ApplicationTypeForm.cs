using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.Diagnostics;
using System.ComponentModel;
using ApplicationTypeFormFormLayout = PrireNor.PM.BusinessEntities.XPDL.ApplicationTypeFormFormLayout;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [SerializableAttribute]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    public class ApplicationTypeForm
    {
        public ApplicationTypeFormFormLayout FormLayout;

        [XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        [XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;

    }
}
