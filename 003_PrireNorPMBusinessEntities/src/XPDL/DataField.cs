/*
 * Maps one data field for XmlSerializer: child elements for type, initial value, length,
 * description and extended attributes, plus id, name and flag attributes. Elements and attributes
 * it does not know are kept in Any and AnyAttr, so they survive a read and write cycle.
 */
using System.Xml.Serialization;
using System.Xml;
using ExpressionType = PrireNor.PM.BusinessEntities.XPDL22.ExpressionType;
using DataType = PrireNor.PM.BusinessEntities.XPDL22.DataType;
using ExtendedAttribute = PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute;
using Length = PrireNor.PM.BusinessEntities.XPDL22.Length;

namespace PrireNor.PM.BusinessEntities.XPDL {
    [System.Xml.Serialization.XmlRootAttribute(IsNullable=false)]
    public class DataField {
        
        public DataType DataType;
        
        public ExpressionType InitialValue;
        
        public Length Length;
        
        public Description Description;
        
        /// <summary>
        /// Serialized as an ExtendedAttributes wrapper element with one ExtendedAttribute child per
        /// item; null items are skipped.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public ExtendedAttribute[] ExtendedAttributes;
        
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="NMTOKEN")]
        public string Id;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name;

        /// <summary>
        /// With no attribute name given, this is written as an IsArray1 attribute, next to the bool
        /// IsArray. It is omitted whenever it equals FALSE.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(DataFieldIsArray.FALSE)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public DataFieldIsArray IsArray1 = DataFieldIsArray.FALSE;

        /// <summary>
        /// A false value matches the default and is left out of the output.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool IsArray;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Correlation;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ReadOnly;
        
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
