/*
 * Declares four XPDL 2.2 enums. XmlSerializer writes and reads their member names as they stand,
 * so renaming a member changes the XML, and text that matches no member fails to read.
 */
namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    public enum BusinessRuleTaskImplementation
    {
        WebService,
        BusinessRuleWebService,
        Other,
        Unspecified
    }

    [System.Serializable()]
    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    public enum LaneOrientation
    {
        HORIZONTAL,
        VERTICAL
    }

    [System.Serializable()]
    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    public enum MessageFlowMarkerVisible
    {
        TARGET_VISIBLE,
        SOURCE_VISIBLE,
        BOTH_VISIBLE,
        NONE_VISIBLE
    }

    [System.Serializable()]
    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    public enum ResourceCostsCostUnitOfTime
    {
        /// <summary>
        /// These lowercase names are the exact attribute text. The first member of each enum is its
        /// default value.
        /// </summary>
        second,
        minute,
        hour
    }
}
