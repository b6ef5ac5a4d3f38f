/*
 * Maps an XPDL link trigger or result to attributes that name the link, its catch-or-throw role
 * and its process reference. Unknown content is kept in Any and AnyAttr.
 */
using System.CodeDom.Compiler;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    [XmlRootAttribute(IsNullable=false)]
    public class TriggerResultLink
    {
        
        [XmlAttributeAttribute(DataType="NMTOKEN")]
        public string Name;
        
        /// <summary>
        /// Left out on writing when it equals CATCH, the declared default.
        /// </summary>
        [XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(TriggerResultLinkCatchThrow.CATCH)]
        public TriggerResultLinkCatchThrow CatchThrow;
        
        [XmlAnyElementAttribute()]
        public XmlElement[] Any;
        
        [XmlAnyAttributeAttribute()]
        public XmlAttribute[] AnyAttr;
        
        [XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool IsThrow;
        
        /// <summary>
        /// IsThrow is written only when this field is true and IsThrow itself is true, because
        /// false matches its declared default.
        /// </summary>
        [XmlIgnoreAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool IsThrowSpecified;
        
        [XmlAttributeAttribute(DataType="NMTOKEN")]
        public string LinkId;
        
        [XmlAttributeAttribute(DataType="NMTOKEN")]
        public string ProcessRef;
    }
}
