/*
 * Maps the XPDL 2.1 ActivitySets element and each ActivitySet in it, a set of activities and
 * transitions with its ad hoc settings. Catch-all fields keep unknown elements and attributes so
 * they survive a round trip.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    // XPDL 2.1 embedded sub-process contents (array-shaped; no XML namespace, like the rest of this namespace).

    [Serializable()]
    [XmlRoot(IsNullable = false)]
    public class ActivitySets
    {
        /// <summary>
        /// Written as repeated ActivitySet elements with no wrapper, and a null array writes none.
        /// </summary>
        [XmlElement("ActivitySet")]
        public ActivitySet[] ActivitySet;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }

    [Serializable()]
    [XmlRoot(IsNullable = false)]
    public class ActivitySet
    {
        public Activities Activities;

        public Transitions Transitions;

        public Object Object;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string Id;

        [XmlAttribute()]
        public string Name;

        /// <summary>
        /// DefaultValue(false) drops AdHoc from the output when it is false. AdHocOrdering's
        /// initializer matches its DefaultValue, so a missing attribute reads as Parallel.
        /// </summary>
        [XmlAttribute()]
        [DefaultValue(false)]
        public bool AdHoc;

        [XmlAttribute()]
        [DefaultValue(ActivitySetAdHocOrdering.Parallel)]
        public ActivitySetAdHocOrdering AdHocOrdering = ActivitySetAdHocOrdering.Parallel;

        [XmlAttribute()]
        public string AdHocCompletionCondition;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string DefaultStartActivityId;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }
}
