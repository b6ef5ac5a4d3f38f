/*
 * Holds a numeric precision as the element's text, with any attributes on it kept.
 */
using System.Xml.Serialization;
namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Precision
    {
        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        /// <summary>
        /// The text is parsed as a 16-bit integer, so non-numeric or out-of-range text makes
        /// deserialization fail.
        /// </summary>
        [XmlText()]
        public short Value;
    }
}
