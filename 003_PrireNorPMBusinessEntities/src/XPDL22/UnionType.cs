/*
 * Represents an XPDL 2.2 union type whose Member children are kept in a lazily created list, with
 * Any and AnyAttr holding content the class does not model.
 */
namespace PrireNor.PM.BusinessEntities.XPDL22 {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.Collections.Generic;


    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.wfmc.org/2009/XPDL2.2")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.wfmc.org/2009/XPDL2.2", IsNullable=false)]
    public partial class UnionType {
        
        /// <summary>
        /// Set only through Member.
        /// </summary>
        private System.Collections.Generic.List<Member> _member;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Member")]
        public System.Collections.Generic.List<Member> Member {
            get {
                // The getter never returns null: a missing or null list is replaced by a new empty
                // one, so the serializer can add Member elements and callers can iterate at once.
                if ((this._member == null)) {
                    this._member = new System.Collections.Generic.List<Member>();
                }
                return this._member;
            }
            set {
                this._member = value;
            }
        }
    }
}
