using System.Xml;
using System.Xml.Serialization;
using Limit = PrireNor.PM.BusinessEntities.XPDL22.Limit;
using ProcessHeaderDurationUnit = PrireNor.PM.BusinessEntities.XPDL.ProcessHeaderDurationUnit;
using ValidFrom = PrireNor.PM.BusinessEntities.XPDL.ValidFrom;
using ValidTo = PrireNor.PM.BusinessEntities.XPDL.ValidTo;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    /// <summary>
    /// Header of an XPDL 2.2 workflow process: creation stamp, description and timing.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class ProcessHeader
    {
        public Created Created;

        public Description Description;

        public Priority Priority;

        public Limit Limit;

        public ValidFrom ValidFrom;

        public ValidTo ValidTo;

        public TimeEstimation TimeEstimation;

        [XmlAnyElement]
        public XmlElement[] Any;

        [XmlAttribute]
        public ProcessHeaderDurationUnit DurationUnit;

        /// <summary>
        /// DurationUnit is written only when this flag is true, and set when it was read.
        /// </summary>
        [XmlIgnore]
        public bool DurationUnitSpecified;

        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr;
    }
}
