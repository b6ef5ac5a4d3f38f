using System;
using System.Collections.Generic;
using MessageType = PrireNor.PM.BusinessEntities.XPDL.MessageType;

namespace PrireNor.PM.BusinessEntities.XPDL22 {
/// <summary>
/// The xpdl element MessageFlow.
/// </summary>
[System.Serializable()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlType(AnonymousType=true, Namespace="http://www.wfmc.org/2009/XPDL2.2")]
[System.Xml.Serialization.XmlRoot(Namespace="http://www.wfmc.org/2009/XPDL2.2", IsNullable=false)]
public class MessageFlow {

    /// <summary>
    /// Private fields for the generalized list.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.MessageFlow.ExtendedAttribute">ExtendedAttribute</seealso>
    private List<ExtendedAttribute> _extendedAttributes;

    /// <summary>
    /// The values for this type.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.MessageType">MessageType</seealso>
    public MessageType Message;

    /// <summary>
    /// The values for this type.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.Object">Object</seealso>
    public Object Object;

    /// <summary>
    /// Represent the location of the point of the connector.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.Draw">Draw</seealso>
    public ConnectorGraphicsInfos ConnectorGraphicsInfos;

    /// <summary>
    /// The values for this type.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.Any">Any</seealso>
    [System.Xml.Serialization.XmlAnyElementAttribute()]
    public System.Xml.XmlElement[] Any;

    /// <summary>
    /// Unique identifier of the MessageFlow
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="NMTOKEN")]
    public string Id;

    /// <summary>
    /// Name of the MessageFlow
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Name;

    /// <summary>
    /// Id of MessageFlow's source
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="NMTOKEN")]
    public string Source;

    /// <summary>
    /// Id of MessageFlow's target
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="NMTOKEN")]
    public string Target;

    /// <summary>
    /// Indicates how to draw the foremost part of the MessageFlow's
    /// line. Defaults to &apos;TARGET_VISIBLE&apos;
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public MessageFlowMarkerVisible MarkerVisible;

    /// <summary>
    /// MarkerVisible is written only when this flag is true; otherwise the attribute is left out
    /// and the documented default applies. On load the serializer sets the flag when the attribute
    /// is present, so check it before trusting MarkerVisible.
    /// </summary>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool MarkerVisibleSpecified;

    /// <summary>
    /// All attributes feom namespace that are not XPDL
    /// </summary>
    [System.Xml.Serialization.XmlAnyAttributeAttribute()]
    public System.Xml.XmlAttribute[] AnyAttr;
    

    /// <summary>
    /// The values for this type.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute">ExtendedAttribute</seealso>
    [System.Xml.Serialization.XmlArrayAttribute(IsNullable=false)]
    public List<ExtendedAttribute> ExtendedAttributes {
        // Never returns null; the first read creates an empty list. Because the getter always
        // yields a list, an ExtendedAttributes wrapper element is written even when no attributes
        // exist.
        get {
            if ((this._extendedAttributes == null)) {
                this._extendedAttributes = new List<ExtendedAttribute>();
            }
            return this._extendedAttributes;
        }
        set {
            // A null assignment is not kept visible: the next read swaps it for a new empty list.
            this._extendedAttributes = value;
        }
    }
}
}
