using ArrayType = PrireNor.PM.BusinessEntities.XPDL22.ArrayType;
using SchemaType = PrireNor.PM.BusinessEntities.XPDL22.SchemaType;
using UnionType = PrireNor.PM.BusinessEntities.XPDL22.UnionType;
using DeclaredType = PrireNor.PM.BusinessEntities.XPDL22.DeclaredType;
using EnumerationType = PrireNor.PM.BusinessEntities.XPDL22.EnumerationType;
using ExtendedAttribute = PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute;
using ExternalReference = PrireNor.PM.BusinessEntities.XPDL22.ExternalReference;
using ListType = PrireNor.PM.BusinessEntities.XPDL22.ListType;
using RecordType = PrireNor.PM.BusinessEntities.XPDL22.RecordType;
namespace PrireNor.PM.BusinessEntities.XPDL {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlRoot(IsNullable=false)]
    public partial class TypeDeclaration {
        
        /// <remarks/>
        public BasicType BasicType;
        
        /// <remarks/>
        public DeclaredType DeclaredType;
        
        /// <remarks/>
        public SchemaType SchemaType;
        
        /// <remarks/>
        public ExternalReference ExternalReference;
        
        /// <remarks/>
        public RecordType RecordType;
        
        /// <remarks/>
        public UnionType UnionType;
        
        /// <remarks/>
        public EnumerationType EnumerationType;
        
        /// <remarks/>
        public ArrayType ArrayType;
        
        /// <remarks/>
        public ListType ListType;
        
        /// <remarks/>
        public Description Description;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public ExtendedAttribute[] ExtendedAttributes;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttribute(DataType="ID")]
        public string Id;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttribute()]
        public string Name;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
