/*
 * Maps an XPDL 2.2 PartnerLinkType element with its name and id attributes and a list of Role
 * children. Unknown elements and attributes are kept in Any and AnyAttr.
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
    public class PartnerLinkType
    {
        #region Public Properties
        [XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;

        /// <summary>
        /// Serialized as a lowercase name attribute, unlike Id, which keeps the member name.
        /// </summary>
        [XmlAttributeAttribute("name")]
        public string Name;

        /// <remarks/>
        [XmlElementAttribute("Role")]
        public List<PartnerLinkTypeRole> Role
        {
            get
            {
                // Creates the role list on first read, so Role is never null when read.
                if (this._role == null)
                {
                    this._role = new List<PartnerLinkTypeRole>();
                }
                return this._role;
            }
            set
            {
                this._role = value;
            }
        }

        [XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        [XmlAttributeAttribute(DataType = "NMTOKEN")]
        public string Id;
        #endregion

        #region Member Variables
        /// <summary>
        /// Stays null until Role is read or set.
        /// </summary>
        private List<PartnerLinkTypeRole> _role;
        #endregion
    }
}
