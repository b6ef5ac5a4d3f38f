/*
 * Maps the XPDL 2.2 TimeEstimation element with optional waiting time, working time and duration
 * children. WaitingTime and Duration are the XPDL-namespace types brought in by the aliases above,
 * so the same classes serve both XPDL schemas. Unknown content goes to Any and AnyAttr.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Diagnostics;
using Duration = PrireNor.PM.BusinessEntities.XPDL.Duration;
using WaitingTime = PrireNor.PM.BusinessEntities.XPDL.WaitingTime;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [SerializableAttribute]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRootAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class TimeEstimation
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;

        /// <remarks/>
        public WaitingTime WaitingTime;

        /// <remarks/>
        public WorkingTime WorkingTime;

        /// <remarks/>
        public Duration Duration;

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;
    }
}
