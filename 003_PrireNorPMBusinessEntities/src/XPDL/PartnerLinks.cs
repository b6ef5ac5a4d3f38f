namespace PrireNor.PM.BusinessEntities.XPDL {
/// <summary>
/// The xpdl element PartnerLinks.
/// </summary>
[System.Xml.Serialization.XmlRoot(IsNullable=false)]
public class PartnerLinks
{

    /// <summary>
    /// The values for this type.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL.PartnerLink">PartnerLink</seealso>
    [System.Xml.Serialization.XmlElement("PartnerLink")]
    public PartnerLink[] PartnerLink;

    /// <summary>
    /// The values for this type.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL.Any">Any</seealso>
    [System.Xml.Serialization.XmlAnyElement()]
    public System.Xml.XmlElement[] Any;

    /// <summary>
    /// All attributes feom namespace that are not XPDL
    /// </summary>
    [System.Xml.Serialization.XmlAnyAttribute()]
    public System.Xml.XmlAttribute[] AnyAttr;
}
}
