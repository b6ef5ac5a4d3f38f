/*
 * Maps an XPDL 2.2 StartEvent whose trigger detail sits in Item, an object field that the
 * serializer reads and writes under one of seven element names. On reading, the element name picks
 * the type to create; on writing, the runtime type picks the name, and an object of any other type
 * makes serialization fail. Trigger, Implementation and IsInterrupting are attributes, and
 * Interrupting is a second, unserialized name for IsInterrupting.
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
    public class StartEvent
    {
        /// <summary>
        /// The trigger's detail element; the element name written follows the runtime type.
        /// </summary>
        [XmlElement("TriggerResultMessage", typeof(PrireNor.PM.BusinessEntities.XPDL.TriggerResultMessage))]
        [XmlElement("TriggerTimer", typeof(PrireNor.PM.BusinessEntities.XPDL.TriggerTimer))]
        [XmlElement("TriggerConditional", typeof(TriggerConditional))]
        [XmlElement("TriggerResultSignal", typeof(PrireNor.PM.BusinessEntities.XPDL.TriggerResultSignal))]
        [XmlElement("TriggerEscalation", typeof(TriggerEscalation))]
        [XmlElement("TriggerResultCompensation", typeof(TriggerResultCompensation))]
        [XmlElement("TriggerMultiple", typeof(PrireNor.PM.BusinessEntities.XPDL.TriggerMultiple))]
        public object Item;

        /// <summary>
        /// Set separately from Item: nothing here ties this attribute to the type held in Item.
        /// Having no Specified partner, it is always written.
        /// </summary>
        [XmlAttribute("Trigger")]
        public PrireNor.PM.BusinessEntities.XPDL.StartEventTrigger Trigger;

        [XmlAttribute("Implementation")]
        public string Implementation;

        /// <summary>
        /// A plain bool with no Specified partner, so it is always written and reads as false when
        /// the attribute is absent.
        /// </summary>
        [XmlAttribute("IsInterrupting")]
        public bool IsInterrupting;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;

        /// <summary>
        /// Same as IsInterrupting.
        /// </summary>
        [XmlIgnore()]
        public bool Interrupting
        {
            // Reads and writes the IsInterrupting field directly; XmlIgnore keeps it from
            // producing a second attribute.
            get { return this.IsInterrupting; }
            set { this.IsInterrupting = value; }
        }
    }
}
