/*
 * Maps the XPDL 2.2 DataAssociations element. Each DataAssociation child is serialized directly
 * under it without an extra wrapper element, and unknown child elements and attributes are kept in
 * Any and AnyAttr.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [SerializableAttribute]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRootAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class DataAssociations
    {
        #region Public Properties
        [XmlElementAttribute("DataAssociation")]
        public List<DataAssociation> Items
        {
            get
            {
                // Lazily creates the list, so the getter never returns null, even after the setter
                // was given null.
                if (this._items == null)
                {
                    this._items = new List<DataAssociation>();
                }

                return this._items;
            }
            set
            {
                this._items = value;
            }
        }

        [XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        [XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        #endregion

        #region Member Variables
        /// <summary>
        /// Backing list; it may be null until Items is first read.
        /// </summary>
        private List<DataAssociation> _items;
        #endregion
    }
}
