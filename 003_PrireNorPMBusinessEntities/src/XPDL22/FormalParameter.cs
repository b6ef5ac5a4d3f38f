using System;
using System.ComponentModel;
using FormalParameterMode = PrireNor.PM.BusinessEntities.XPDL.FormalParameterMode;

namespace PrireNor.PM.BusinessEntities.XPDL22 {
/// <summary>
/// The xpdl element FormalParameter.
/// </summary>
[System.Serializable()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlType(AnonymousType=true, Namespace="http://www.wfmc.org/2009/XPDL2.2")]
[System.Xml.Serialization.XmlRoot(Namespace="http://www.wfmc.org/2009/XPDL2.2", IsNullable=false)]
public class FormalParameter {

    /// <summary>
    /// The values for this type.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.DataType">DataType</seealso>
    public DataType DataType;

    /// <summary>
    /// The values for this type.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.ExpressionType">ExpressionType</seealso>
    public ExpressionType InitialValue;

    /// <summary>
    /// The values for this type.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.Description">Description</seealso>
    public Description Description;

    /// <summary>
    /// The values for this type.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.Length">Length</seealso>
    public Length Length;

    /// <summary>
    /// The values for this type.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.Any">Any</seealso>
    [System.Xml.Serialization.XmlAnyElementAttribute()]
    public System.Xml.XmlElement[] Any;

    /// <summary>
    /// Name of the parameter
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="NMTOKEN")]
    public string Id;

    /// <summary>
    /// Access mode for the parameter. Defaults to &apos;IN&apos;.
    /// </summary>
    [System.ComponentModel.DefaultValueAttribute(FormalParameterMode.IN)]
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public FormalParameterMode Mode;

    /// <summary>
    /// Name of the parameter
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Name;

    /// <summary>
    /// Indicates whether parameter is read-only or not. Default value
    /// is FALSE. Maybe used for INOUT parameters in Activity
    /// </summary>
    [System.ComponentModel.DefaultValueAttribute(false)]
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool ReadOnly = false;

    /// <summary>
    /// Indicates whether paramter is requried to update. Default value
    /// is FALSE. Maybe used for INOUT parameters in Activity
    /// </summary>
    [System.ComponentModel.DefaultValueAttribute(false)]
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool Required = false;

    /// <summary>
    /// Indicates whether paramter is an array or not. Default value is
    /// FALSE.
    /// </summary>
    [System.ComponentModel.DefaultValueAttribute(false)]
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool IsArray = false;

    /// <summary>
    /// All attributes feom namespace that are not XPDL
    /// </summary>
    [System.Xml.Serialization.XmlAnyAttributeAttribute()]
    public System.Xml.XmlAttribute[] AnyAttr;
}
}
