/*
 * Maps an XPDL 2.2 TriggerResultCompensation, one of the Item types of StartEvent, naming the
 * activity through the ActivityId and ActivityRef attributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class TriggerResultCompensation
    {
        [XmlAttribute("ActivityId")]
        public string ActivityId;

        [XmlAttribute("ActivityRef")]
        public string ActivityRef;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;

        /// <summary>
        /// A plain bool with no Specified partner, so it is always written, as false when never
        /// set.
        /// </summary>
        [XmlAttribute("WaitForCompletion")]
        public bool WaitForCompletion;
    }
}
