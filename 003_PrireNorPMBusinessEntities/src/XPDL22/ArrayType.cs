using System;

namespace PrireNor.PM.BusinessEntities.XPDL22 {
/// <summary>
/// The xpdl element ArrayType.
/// </summary>
[System.Serializable()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlType(AnonymousType=true, Namespace="http://www.wfmc.org/2009/XPDL2.2")]
[System.Xml.Serialization.XmlRoot(Namespace="http://www.wfmc.org/2009/XPDL2.2", IsNullable=false)]
public class ArrayType {

    /// <summary>
    /// The values for this type.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.ListType">ListType</seealso>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.RecordType">RecordType</seealso>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.EnumerationType">EnumerationType</seealso>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.BasicType">BasicType</seealso>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.ArrayType">ArrayType</seealso>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.DeclaredType">DeclaredType</seealso>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.ExternalReference">ExternalReference</seealso>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.SchemaType">SchemaType</seealso>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.UnionType">UnionType</seealso>
    [System.Xml.Serialization.XmlElementAttribute("ListType", typeof(ListType))]
    [System.Xml.Serialization.XmlElementAttribute("RecordType", typeof(RecordType))]
    [System.Xml.Serialization.XmlElementAttribute("EnumerationType", typeof(EnumerationType))]
    [System.Xml.Serialization.XmlElementAttribute("BasicType", typeof(BasicType))]
    [System.Xml.Serialization.XmlElementAttribute("ArrayType", typeof(ArrayType))]
    [System.Xml.Serialization.XmlElementAttribute("DeclaredType", typeof(DeclaredType))]
    [System.Xml.Serialization.XmlElementAttribute("ExternalReference", typeof(ExternalReference))]
    [System.Xml.Serialization.XmlElementAttribute("SchemaType", typeof(SchemaType))]
    [System.Xml.Serialization.XmlElementAttribute("UnionType", typeof(UnionType))]
    public object Item;

    /// <summary>
    /// Lower index for array data type
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="NMTOKEN")]
    public string LowerIndex;

    /// <summary>
    /// Upper index for array data type
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="NMTOKEN")]
    public string UpperIndex;

    /// <summary>
    /// All attributes feom namespace that are not XPDL
    /// </summary>
    [System.Xml.Serialization.XmlAnyAttributeAttribute()]
    public System.Xml.XmlAttribute[] AnyAttr;
}
}
