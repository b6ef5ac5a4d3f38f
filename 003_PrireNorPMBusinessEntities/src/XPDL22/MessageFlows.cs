using System;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.XPDL22 {
/// <summary>
/// The xpdl element MessageFlows.
/// </summary>
[System.Serializable()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlType(AnonymousType=true, Namespace="http://www.wfmc.org/2009/XPDL2.2")]
[System.Xml.Serialization.XmlRoot(Namespace="http://www.wfmc.org/2009/XPDL2.2", IsNullable=false)]
public class MessageFlows {

    /// <summary>
    /// Private fields for the generalized list.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.MessageFlows.MessageFlow">MessageFlow</seealso>
    private List<MessageFlow> _messageFlow;

    /// <summary>
    /// The values for this type.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.Any">Any</seealso>
    [System.Xml.Serialization.XmlAnyElementAttribute()]
    public System.Xml.XmlElement[] Any;

    /// <summary>
    /// All attributes feom namespace that are not XPDL
    /// </summary>
    [System.Xml.Serialization.XmlAnyAttributeAttribute()]
    public System.Xml.XmlAttribute[] AnyAttr;

    /// <summary>
    /// The values for this type.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.MessageFlow">MessageFlow</seealso>
    [System.Xml.Serialization.XmlElementAttribute("MessageFlow")]
    public List<MessageFlow> MessageFlow {
        // Never returns null: the first read creates an empty list and keeps it. The serializer
        // fills the list through this getter on load, so callers can add flows without checking
        // for null.
        get {
            if ((this._messageFlow == null)) {
                this._messageFlow = new List<MessageFlow>();
            }
            return this._messageFlow;
        }
        set {
            // Assigning null is allowed; the next read replaces it with a fresh empty list, so a
            // null assignment reads back as empty.
            this._messageFlow = value;
        }
    }
}
}
