using System;
using System.Collections.Generic;
using Application = PrireNor.PM.BusinessEntities.XPDL.Application;

namespace PrireNor.PM.BusinessEntities.XPDL22 {
/// <summary>
/// The xpdl element Applications.
/// </summary>
[System.Serializable()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlType(AnonymousType=true, Namespace="http://www.wfmc.org/2009/XPDL2.2")]
[System.Xml.Serialization.XmlRoot(Namespace="http://www.wfmc.org/2009/XPDL2.2", IsNullable=false)]
public class Applications {

    /// <summary>
    /// Private fields for the generalized list.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.Applications.Application">Application</seealso>
    private List<Application> _application;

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
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.Application">Application</seealso>
    [System.Xml.Serialization.XmlElementAttribute("Application")]
    public List<Application> Application {
        // Never returns null: the first access creates an empty list and keeps it. The serializer
        // appends each Application element to this list on load, so no setter call is needed for
        // reading.
        get {
            if ((this._application == null)) {
                this._application = new List<Application>();
            }
            return this._application;
        }
        set {
            // Replacing the list with null is allowed; the next read returns a fresh empty list in
            // its place.
            this._application = value;
        }
    }
}
}
