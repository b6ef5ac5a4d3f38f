using System.Xml.Serialization;
using System.ComponentModel;
using EndPointEndPointType = PrireNor.PM.BusinessEntities.XPDL.EndPointEndPointType;
namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class EndPoint
    {
        public ExternalReference ExternalReference;
        [XmlAnyElement()]
        public System.Xml.XmlElement[] Any;
        [XmlAttribute()]
        [DefaultValue(EndPointEndPointType.WSDL)]
        public EndPointEndPointType EndPointType;
        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
