/*
 * Describes a data type as one of nine alternative child elements, from a basic or declared type
 * through schema, external, record, union, enumeration, array and list types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class DataType
    {
        /// <summary>
        /// Nothing here enforces a single choice. Every non-null member is written as its own child
        /// element, and reading fills whichever elements are present.
        /// </summary>
        [XmlElement("BasicType")]
        public BasicType BasicType;

        [XmlElement("DeclaredType")]
        public DeclaredType DeclaredType;

        [XmlElement("SchemaType")]
        public SchemaType SchemaType;

        [XmlElement("ExternalReference")]
        public ExternalReference ExternalReference;

        [XmlElement("RecordType")]
        public RecordType RecordType;

        [XmlElement("UnionType")]
        public UnionType UnionType;

        [XmlElement("EnumerationType")]
        public EnumerationType EnumerationType;

        [XmlElement("ArrayType")]
        public ArrayType ArrayType;

        [XmlElement("ListType")]
        public ListType ListType;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }
}
