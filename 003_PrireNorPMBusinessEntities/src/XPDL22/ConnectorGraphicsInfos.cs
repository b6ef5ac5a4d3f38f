using System;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.XPDL22 {
/// <summary>
/// The xpdl element ConnectorGraphicsInfos.
/// </summary>
[System.Serializable()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlType(AnonymousType=true, Namespace="http://www.wfmc.org/2009/XPDL2.2")]
[System.Xml.Serialization.XmlRoot(Namespace="http://www.wfmc.org/2009/XPDL2.2", IsNullable=false)]
public class ConnectorGraphicsInfos {

    /// <summary>
    /// Private fields for the generalized list.
    /// </summary>
    private List<ConnectorGraphicsInfo> _connectorGraph;

    /// <summary>
    /// The values for this type.
    /// </summary>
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
    [System.Xml.Serialization.XmlElementAttribute("ConnectorGraphicsInfo")]
    public List<ConnectorGraphicsInfo> ConnectorGraphicsInfo {
        // Creates the list lazily so the getter never hands back null, which lets the serializer
        // and callers add ConnectorGraphicsInfo entries directly. An empty list writes no
        // elements.
        get {
            if ((this._connectorGraph == null)) {
                this._connectorGraph = new List<ConnectorGraphicsInfo>();
            }
            return this._connectorGraph;
        }
        set {
            // Null may be assigned; the next read recreates an empty list instead of returning
            // null.
            this._connectorGraph = value;
        }
    }
}
}
