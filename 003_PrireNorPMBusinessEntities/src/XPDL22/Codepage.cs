/*
 * Holds a code page as the element's text content, with any attributes on the element kept in
 * AnyAttr.
 */
using System.Xml.Serialization;
namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Codepage
    {
        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        /// <summary>
        /// XmlText maps the element's inner text to this string, not a child element.
        /// </summary>
        [XmlText()]
        public string Value;
    }
}
