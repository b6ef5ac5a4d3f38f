/*
 * Maps an XPDL 2.2 DataField element. The identifier and name are attributes; the data type,
 * initial value, length and description are child elements. It also carries read-only, array and
 * correlation flags.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Diagnostics;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [SerializableAttribute]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRootAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class DataField
    {
        #region Public Properties
        /// <summary>
        /// Declared as an XML NMTOKEN, so the value must not contain whitespace.
        /// </summary>
        [XmlAttributeAttribute(DataType = "NMTOKEN")]
        public string Id;

        /// <remarks/>
        [XmlAttributeAttribute()]
        public string Name;

        /// <remarks/>
        public DataType DataType;

        /// <remarks/>
        public ExpressionType InitialValue;

        /// <remarks/>
        public Length Length;

        /// <remarks/>
        public Description Description;

        /// <summary>
        /// With DefaultValue(false), XmlSerializer leaves the attribute out when the flag is false,
        /// and an absent attribute reads back as false.
        /// </summary>
        [DefaultValueAttribute(false)]
        [XmlAttributeAttribute()]
        public bool ReadOnly;

        /// <summary>
        /// Follows the same omission rule as ReadOnly.
        /// </summary>
        [DefaultValueAttribute(false)]
        [XmlAttributeAttribute()]
        public bool IsArray;

        /// <remarks/>
        [DefaultValueAttribute(false)]
        [XmlAttributeAttribute()]
        public bool Correlation;

        /// <remarks/>
        [XmlArrayItemAttribute("ExtendedAttribute", IsNullable = false)]
        public ExtendedAttribute[] ExtendedAttributes;

        /// <remarks/>
        [XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        /// <remarks/>
        [XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        #endregion
    }
}
