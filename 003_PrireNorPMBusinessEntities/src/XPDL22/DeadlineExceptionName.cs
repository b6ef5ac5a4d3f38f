/*
 * Text-only element that names a deadline's exception, with any attributes on it kept in AnyAttr.
 */
using System.Xml.Serialization;
namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DeadlineExceptionName
    {
        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        [XmlText()]
        public string Value;
    }
}
