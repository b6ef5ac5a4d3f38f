/*
 * Maps formal parameters as repeated FormalParameter elements, plus extension and unrecognized
 * child elements and any extra attributes.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class FormalParameters
    {
        private List<FormalParameter> _items;
        /// <summary>
        /// An Extensions child is read into this array as an object. Because of XmlAnyElement, any
        /// other unmatched child element is also stored here.
        /// </summary>
        [XmlElement("Extensions", typeof(object))]
        [XmlAnyElement()]
        public object[] Items1;
        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        [XmlElement("FormalParameter")]
        public List<FormalParameter> Items
        {
            get
            {
                // The list is created on first read, so the getter never returns null and items
                // can be added directly.
                if ((_items == null))
                {
                    _items = new List<FormalParameter>();
                }
                return _items;
            }
            set
            {
                _items = value;
            }
        }
    }
}
