using System;

namespace PrireNor.PM.BusinessEntities.XPDL22 {
/// <summary>
/// The xpdl element VendorExtension.
/// </summary>
[System.Serializable()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlType(AnonymousType=true, Namespace="http://www.wfmc.org/2009/XPDL2.2")]
[System.Xml.Serialization.XmlRoot(Namespace="http://www.wfmc.org/2009/XPDL2.2", IsNullable=false)]
public class VendorExtension
{

    /// <summary>
    /// The values for this type.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.Any">Any</seealso>
    [System.Xml.Serialization.XmlAnyElementAttribute()]
    public System.Xml.XmlElement[] Any;

    /// <summary>
    /// Vendor/tool identifier.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string ToolId;

    /// <summary>
    /// URL to the extension schema definition.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="anyURI")]
    public string SchemaLocation;

    /// <summary>
    /// URL to the documentation of the extension.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="anyURI")]
    public string ExtensionDescription;

    /// <summary>
    /// All attributes feom namespace that are not XPDL
    /// </summary>
    [System.Xml.Serialization.XmlAnyAttributeAttribute()]
    public System.Xml.XmlAttribute[] AnyAttr;
}
}
