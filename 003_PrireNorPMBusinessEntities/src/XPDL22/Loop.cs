using System;
using LoopLoopType = PrireNor.PM.BusinessEntities.XPDL.LoopLoopType;

namespace PrireNor.PM.BusinessEntities.XPDL22 {
/// <summary>
/// The xpdl element Loop.
/// </summary>
[System.Serializable()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlType(AnonymousType=true, Namespace="http://www.wfmc.org/2009/XPDL2.2")]
[System.Xml.Serialization.XmlRoot(Namespace="http://www.wfmc.org/2009/XPDL2.2", IsNullable=false)]
public class Loop {

    /// <summary>
    /// The values for this type.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.LoopMultiInstance">LoopMultiInstance</seealso>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL22.LoopStandard">LoopStandard</seealso>
    [System.Xml.Serialization.XmlElementAttribute("Item")]
    [System.Xml.Serialization.XmlElementAttribute("LoopMultiInstance", typeof(LoopMultiInstance))]
    [System.Xml.Serialization.XmlElementAttribute("LoopStandard", typeof(LoopStandard))]
    public object Implementation;

    /// <summary>
    /// Defines the type of loop
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public LoopLoopType LoopType;

    /// <summary>
    /// All attributes feom namespace that are not XPDL
    /// </summary>
    [System.Xml.Serialization.XmlAnyAttributeAttribute()]
    public System.Xml.XmlAttribute[] AnyAttr;

        /// <summary>
        /// The loop's LoopStandard or LoopMultiInstance element (same as Implementation).
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public object Item
        {
            get { return this.Implementation; }
            set { this.Implementation = value; }
        }
}
}
