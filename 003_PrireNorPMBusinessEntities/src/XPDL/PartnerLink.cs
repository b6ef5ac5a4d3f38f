using System;
using EndPoint = PrireNor.PM.BusinessEntities.XPDL22.EndPoint;

namespace PrireNor.PM.BusinessEntities.XPDL {
/// <summary>
/// The xpdl element PartnerLink.
/// </summary>
[System.Xml.Serialization.XmlRoot(IsNullable=false)]
public class PartnerLink
{

    /// <summary>
    /// My role in the conversation
    /// </summary>
    public PartnerLinkMyRole MyRole;

    /// <summary>
    /// The partner's role in the conversation
    /// </summary>
    public PartnerLinkPartnerRole PartnerRole;

    /// <summary>
    /// The values for this type.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL.Any">Any</seealso>
    [System.Xml.Serialization.XmlAnyElement()]
    public System.Xml.XmlElement[] Any;

    /// <summary>
    /// Name of the PartnerLink
    /// </summary>
    [System.Xml.Serialization.XmlAttribute()]
    public string Name;

    /// <summary>
    /// Unique idetifier
    /// </summary>
    [System.Xml.Serialization.XmlAttribute(DataType="NMTOKEN")]
    public string Id;

    /// <summary>
    /// Identifier of the PartnerLinkType, is the string representation
    /// of a WSDL's PartnerLinkType
    /// </summary>
    [System.Xml.Serialization.XmlAttribute(DataType="NMTOKEN")]
    public string PartnerLinkTypeId;

    /// <summary>
    /// All attributes feom namespace that are not XPDL
    /// </summary>
    [System.Xml.Serialization.XmlAnyAttribute()]
    public System.Xml.XmlAttribute[] AnyAttr;
}

/// <summary>
/// The xpdl element PartnerLinkMyRole.
/// </summary>
public class PartnerLinkMyRole
{

    /// <summary>
    /// The values for this type.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL.Any">Any</seealso>
    [System.Xml.Serialization.XmlAnyElement()]
    public System.Xml.XmlElement[] Any;

    /// <summary>
    /// String representation of a WSDL's PortType
    /// </summary>
    [System.Xml.Serialization.XmlAttribute()]
    public string RoleName;

    /// <summary>
    /// All attributes feom namespace that are not XPDL
    /// </summary>
    [System.Xml.Serialization.XmlAnyAttribute()]
    public System.Xml.XmlAttribute[] AnyAttr;
}

/// <summary>
/// The xpdl element PartnerLinkPartnerRole.
/// </summary>
public class PartnerLinkPartnerRole
{

    /// <summary>
    /// Defines the service that should be called by the requester of
    /// a conversation and should be notified upon reception of an
    /// asynchronous result later
    /// </summary>
    public EndPoint EndPoint;

    /// <summary>
    /// The values for this type.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL.Any">Any</seealso>
    [System.Xml.Serialization.XmlAnyElement()]
    public System.Xml.XmlElement[] Any;

    /// <summary>
    /// String representation of a WSDL's PortType
    /// </summary>
    [System.Xml.Serialization.XmlAttribute()]
    public string RoleName;

    /// <summary>
    /// String representation of a WSDL's
    /// </summary>
    [System.Xml.Serialization.XmlAttribute()]
    public string ServiceName;

    /// <summary>
    /// String representation of a WSDL's Endpoint
    /// </summary>
    [System.Xml.Serialization.XmlAttribute()]
    public string PortName;

    /// <summary>
    /// All attributes feom namespace that are not XPDL
    /// </summary>
    [System.Xml.Serialization.XmlAnyAttribute()]
    public System.Xml.XmlAttribute[] AnyAttr;
}
}
