/*
 * Maps an XPDL 2.2 basic data type: its kind as an attribute, optional Length, Precision and Scale
 * child elements, and any unknown content. The kind and scale types come from the XPDL namespace
 * through aliases.
 */
using System.Xml.Serialization;
using BasicTypeType = PrireNor.PM.BusinessEntities.XPDL.BasicTypeType;
using Scale = PrireNor.PM.BusinessEntities.XPDL.Scale;
namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class BasicType
    {
        public Length Length;
        public Precision Precision;
        public Scale Scale;
        [XmlAnyElement()]
        public System.Xml.XmlElement[] Any;
        /// <summary>
        /// There is no default or Specified flag, so this attribute is written on every
        /// serialization.
        /// </summary>
        [XmlAttribute()]
        public BasicTypeType Type;
        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
