using System;

namespace PrireNor.PM.BusinessEntities.XPDL {
/// <summary>
/// The xpdl element Script.
/// </summary>
[System.Xml.Serialization.XmlRoot(IsNullable=false)]
public class Script
{

    /// <summary>
    /// The values for this type.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL.Any">Any</seealso>
    [System.Xml.Serialization.XmlAnyElement()]
    public System.Xml.XmlElement[] Any;

    /// <summary>
    /// Script type, will also indicate the expression type even for
    /// expressions represented as text.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute()]
    public string Type;

    /// <summary>
    /// Script version.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute()]
    public string Version;

    /// <summary>
    /// Scripting language grammar (URI).
    /// </summary>
    [System.Xml.Serialization.XmlAttribute(DataType="anyURI")]
    public string Grammar;

    /// <summary>
    /// All attributes feom namespace that are not XPDL
    /// </summary>
    [System.Xml.Serialization.XmlAnyAttribute()]
    public System.Xml.XmlAttribute[] AnyAttr;
}
}
