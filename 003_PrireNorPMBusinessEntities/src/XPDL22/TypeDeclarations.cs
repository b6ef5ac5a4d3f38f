using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml;
using TypeDeclaration = PrireNor.PM.BusinessEntities.XPDL.TypeDeclaration;

namespace PrireNor.PM.BusinessEntities.XPDL22
{

    // NOTE: lines commented with '//x' are used to maintain backwards 
    // compability with the W3C XML Schema for XPDL 1.0

    #region Header Elements

    /// <summary>
    /// Represents the XPDL 2.2 XPDLVersion entity
    /// </summary>
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public partial class XPDLVersion
    {
        /// <summary>
        /// Gets or sets any attr.
        /// </summary>
        /// <value>Any attr.</value>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value;
    }
    #endregion
    #region Type Declarations

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true,                 // x
        Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2",                // x
        IsNullable = false)]
    public partial class TypeDeclarations
    {
        /// <summary>
        /// Backing list, created lazily by the getter.
        /// </summary>
        private List<TypeDeclaration> _typeDeclaration;

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public XmlElement[] Any;

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public XmlAttribute[] AnyAttr;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TypeDeclaration")]
        public List<TypeDeclaration> TypeDeclaration
        {
            // The getter never returns null, so callers can add items without checking. Setting
            // null is allowed, and the next get then replaces it with an empty list.
            get
            {
                if (_typeDeclaration == null)
                {
                    // Created on first access so that the serializer, which reads the list through
                    // this getter and adds items to it, always finds a list to fill.
                    _typeDeclaration = new List<TypeDeclaration>();
                }
                return _typeDeclaration;
            }
            set { _typeDeclaration = value; }
        }
    }
    #endregion
}
