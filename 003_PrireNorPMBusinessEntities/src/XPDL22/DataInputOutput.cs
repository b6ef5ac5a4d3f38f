/*
 * Maps the XPDL 2.2 DataInput element to and from XML through XmlSerializer, with the root name
 * and namespace set by the class attributes. The public fields become child elements or
 * attributes. Any and AnyAttr collect elements and attributes that match no declared member. The
 * Object alias makes the Object field use the XPDL Object type rather than System.Object.
 */
using Object = PrireNor.PM.BusinessEntities.XPDL.Object;
namespace PrireNor.PM.BusinessEntities.XPDL22 {
    using Documentation = PrireNor.PM.BusinessEntities.XPDL.Documentation;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.Collections.Generic;
    
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.wfmc.org/2009/XPDL2.2")]
    [System.Xml.Serialization.XmlRootAttribute("DataInput", Namespace="http://www.wfmc.org/2009/XPDL2.2", IsNullable=false)]
    public partial class DataInputOutput {
        
        /// <summary>
        /// Backing store for FormalParameterRef. It stays null until the property is read or
        /// assigned.
        /// </summary>
        private System.Collections.Generic.List<DataInputOutputFormalParameterRef> _formalParameter;
        
        /// <remarks/>
        public Object Object;
        
        /// <remarks/>
        public NodeGraphicsInfos NodeGraphicsInfos;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="NMTOKEN")]
        public string Id;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string State;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsCollection;
        
        /// <remarks/>
        public Documentation Documentation;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("FormalParameterRef")]
        public System.Collections.Generic.List<DataInputOutputFormalParameterRef> FormalParameterRef {
            get {
                // Creating the list on first read means that callers can add references without
                // checking for null.
                if ((this._formalParameter == null)) {
                    this._formalParameter = new System.Collections.Generic.List<DataInputOutputFormalParameterRef>();
                }
                // Each read returns the same list instance, so items added to it persist on this
                // object.
                return this._formalParameter;
            }
            set {
                // Null is accepted here, and the next read then replaces it with a new empty list.
                this._formalParameter = value;
            }
        }
    }
}
