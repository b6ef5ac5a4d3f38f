/*
 * Maps the XPDL 2.2 Milestones element for XmlSerializer; Any and AnyAttr keep unrecognised
 * children and attributes so they are written back.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    /// <summary>
    /// Container for the repeated Milestone elements of an XPDL 2.2 pool.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class Milestones
    {
        /// <summary>
        /// No array wrapper: each Milestone element sits directly under Milestones.
        /// </summary>
        [XmlElement("Milestone")]
        public List<Milestone> Milestone = new List<Milestone>();

        [XmlAnyElement]
        public XmlElement[] Any;

        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr;
    }
}
