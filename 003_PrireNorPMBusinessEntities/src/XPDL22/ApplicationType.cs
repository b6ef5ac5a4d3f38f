using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Xml.Serialization;
using ApplicationTypeEjb = PrireNor.PM.BusinessEntities.XPDL.ApplicationTypeEjb;
using ApplicationTypeWebService = PrireNor.PM.BusinessEntities.XPDL.ApplicationTypeWebService;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [Serializable]
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    public class ApplicationType
    {

        [XmlElement("Ejb", typeof(ApplicationTypeEjb))]
        [XmlElement("Form", typeof(ApplicationTypeForm))]
        [XmlElement("Item")]
        [XmlElement("BusinessRule", typeof(ApplicationTypeBusinessRule))]
        [XmlElement("Pojo", typeof(ApplicationTypePojo))]
        [XmlElement("WebService", typeof(ApplicationTypeWebService))]
        [XmlElement("Xslt", typeof(ApplicationTypeXslt))]
        [XmlElement("Script", typeof(ApplicationTypeScript))]
        public object Type;

        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
