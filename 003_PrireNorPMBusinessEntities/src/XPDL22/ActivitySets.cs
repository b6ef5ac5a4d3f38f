/*
 * Holds an XPDL 2.2 process's ActivitySet elements, written as repeated ActivitySet children with
 * no further wrapper, and keeps unknown child elements in Any.
 */
namespace PrireNor.PM.BusinessEntities.XPDL22
{
    /// <summary>
    /// The xpdl element ActivitySets.
    /// </summary>
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [System.Xml.Serialization.XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class ActivitySets
    {
        /// <summary>
        /// This list has no initializer, so it is null on a new object. There is also no AnyAttr
        /// field here, so unmapped attributes are dropped on read.
        /// </summary>
        [System.Xml.Serialization.XmlElement("ActivitySet")]
        public System.Collections.Generic.List<ActivitySet> ActivitySet;

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;
    }
}
