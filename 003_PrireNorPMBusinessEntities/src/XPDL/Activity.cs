/*
 * Maps an XPDL activity and the activity list to XML through XmlSerializer attributes on public
 * fields that the serializer reads and writes directly. Several child element types come from the
 * XPDL22 namespace by alias, while the rest resolve in this namespace. Unknown elements and
 * attributes are kept in Any and AnyAttr so that they are written back out after a read.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using Deadline = PrireNor.PM.BusinessEntities.XPDL22.Deadline;
using Limit = PrireNor.PM.BusinessEntities.XPDL22.Limit;
using Loop = PrireNor.PM.BusinessEntities.XPDL22.Loop;
using Priority = PrireNor.PM.BusinessEntities.XPDL22.Priority;
using TransitionRestrictions = PrireNor.PM.BusinessEntities.XPDL22.TransitionRestrictions;
using Event = PrireNor.PM.BusinessEntities.XPDL22.Event;
using ExtendedAttribute = PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute;
using Icon = PrireNor.PM.BusinessEntities.XPDL22.Icon;
using Performer = PrireNor.PM.BusinessEntities.XPDL22.Performer;
using SimulationInformation = PrireNor.PM.BusinessEntities.XPDL22.SimulationInformation;
using Transaction = PrireNor.PM.BusinessEntities.XPDL22.Transaction;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    [XmlRootAttribute(IsNullable=false)]
    public class Activity
    {
        public Description Description;

        public Limit Limit;

        /// <summary>
        /// Holds one of four child elements, and the element name picks the runtime type. Assign an
        /// Event, Route, Implementation or BlockActivity instance, because the serializer rejects
        /// any other type when writing.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Event", typeof(Event))]
        [System.Xml.Serialization.XmlElementAttribute("Route", typeof(Route))]
        [System.Xml.Serialization.XmlElementAttribute("Implementation", typeof(Implementation))]
        [System.Xml.Serialization.XmlElementAttribute("BlockActivity", typeof(BlockActivity))]
        public object ActivityItem;

        public Transaction Transaction;

        public Performer Performer;

        public Performers Performers;

        public Priority Priority;

        /// <summary>
        /// Written as repeated Deadline elements with no wrapper, so a null array writes none.
        /// </summary>
        [XmlElement("Deadline")]
        public Deadline[] Items;

        public SimulationInformation SimulationInformation;

        public Icon Icon;

        public Documentation Documentation;

        public TransitionRestrictions TransitionRestrictions;

        /// <summary>
        /// Wrapped in an ExtendedAttributes element, which is left out entirely when the array is
        /// null.
        /// </summary>
        [XmlArray(IsNullable=false)]
        public ExtendedAttribute[] ExtendedAttributes;

        public DataFields DataFields;

        public InputSets InputSets;

        public OutputSets OutputSets;

        public IORules IORules;

        public Loop Loop;

        public Assignments Assignments;

        public Object Object;

        public NodeGraphicsInfos NodeGraphicsInfos;

        [XmlAnyElementAttribute()]
        [XmlElementAttribute("Extensions")]
        public object ExtensionsItem;

        [XmlAttributeAttribute(DataType="NMTOKEN")]
        public string Id;

        [XmlAttributeAttribute()]
        public string Name;

        [XmlAttributeAttribute()]
        public bool StartActivity;

        /// <summary>
        /// Decides whether StartActivity is written, so set it to true together with StartActivity.
        /// It is set to true on reading when the attribute is present.
        /// </summary>
        [XmlIgnoreAttribute()]
        public bool StartActivitySpecified;

        [XmlAttributeAttribute()]
        [DefaultValueAttribute(ActivityStatus.None)]
        public ActivityStatus Status;

        /// <summary>
        /// Kept as a string that holds an XSD integer. The initializer matches the declared
        /// default, so "1" is left out on writing and a missing attribute reads back as "1".
        /// CompletionQuantity follows the same rule.
        /// </summary>
        [XmlAttributeAttribute(DataType="integer")]
        [DefaultValueAttribute("1")]
        public string StartQuantity = "1";

        [DefaultValueAttribute("1")]
        [XmlAttributeAttribute(DataType="integer")]
        public string CompletionQuantity = "1";

        [XmlAttributeAttribute()]
        public ActivityStartMode StartMode;

        [XmlIgnoreAttribute()]
        public bool StartModeSpecified;

        [XmlAttributeAttribute()]
        public ActivityFinishMode FinishMode;

        [XmlIgnoreAttribute()]
        public bool FinishModeSpecified;

		[XmlAttributeAttribute()]
		[DefaultValueAttribute(false)]
		public bool IsATransaction;

        /// <summary>
        /// Has no attribute marker, so it is written as a child element rather than an attribute,
        /// and only when IsForCompensationSpecified is true.
        /// </summary>
        public bool IsForCompensation;

        [XmlIgnoreAttribute()]
        public bool IsForCompensationSpecified;

        [XmlAnyAttributeAttribute()]
        public XmlAttribute[] AnyAttr;
    }

    [XmlRootAttribute(IsNullable=false)]
    public class Activities
    {
        [XmlElement("Activity")]
        public Activity[] Activity;

        [XmlAnyElementAttribute()]
        public XmlElement[] Any;
        
        [XmlAnyAttributeAttribute()]
        public XmlAttribute[] AnyAttr;
    }
}
