/*
 * Maps an event as exactly one of StartEvent, IntermediateEvent or EndEvent, and offers Item and
 * Type as untyped views of whichever one is set.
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
    public class Event
    {
        [XmlElement("StartEvent")]
        public StartEvent StartEvent;

        [XmlElement("IntermediateEvent")]
        public IntermediateEvent IntermediateEvent;

        [XmlElement("EndEvent")]
        public EndEvent EndEvent;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;

        /// <summary>
        /// The event's one element (StartEvent, IntermediateEvent or EndEvent).
        /// </summary>
        [XmlIgnore()]
        public object Item
        {
            // Returns the first of the three that is not null, checked in that order. If both
            // StartEvent and EndEvent were set directly, Item returns StartEvent.
            get { return (object)this.StartEvent ?? (object)this.IntermediateEvent ?? this.EndEvent; }
            set
            {
                // Each `as` cast gives null unless the value has that type, so setting an EndEvent
                // clears the other two. Setting null or an unrelated type clears all three.
                this.StartEvent = value as StartEvent;
                this.IntermediateEvent = value as IntermediateEvent;
                this.EndEvent = value as EndEvent;
            }
        }

        /// <summary>
        /// The same element as <see cref="Item"/>.
        /// </summary>
        [XmlIgnore()]
        public object Type
        {
            get { return this.Item; }
            set { this.Item = value; }
        }
    }
}
