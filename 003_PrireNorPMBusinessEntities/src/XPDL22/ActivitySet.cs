/*
 * An XPDL 2.2 activity set, a nested process implementing IProcess with its own activities,
 * transitions, data objects, data store references, data associations, artifacts and associations.
 * Ad hoc behavior is set through attributes: whether it is ad hoc, its completion condition and
 * its ordering. The public fields and the properties below map to child elements and attributes,
 * and unknown ones land in Any and AnyAttr.
 */
using PrireNor.PM.BusinessEntities.XPDL;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    using Object = PrireNor.PM.BusinessEntities.XPDL.Object;

    [Serializable]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRootAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class ActivitySet : IProcess
    {
        public Object Object;

        public Associations Associations;

        public Artifacts Artifacts;

        [XmlAnyElement()]
        public System.Xml.XmlElement[] Any;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string Id;

        [XmlAttribute()]
        public string Name;

        /// <summary>
        /// Starts at false, equal to its DefaultValue, so no AdHoc attribute is written unless it
        /// is turned on.
        /// </summary>
        [XmlAttribute()]
        [DefaultValue(false)]
        public bool AdHoc = false;

        [XmlAttribute()]
        public string AdHocCompletionCondition;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string DefaultStartActivityId;

        /// <summary>
        /// Starts at false, equal to its DefaultValue, so the attribute is written only when the
        /// set is triggered by an event.
        /// </summary>
        [XmlAttribute()]
        [DefaultValue(false)]
        public bool TriggeredByEvent = false;

        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;

        /// <summary>
        /// These properties carry no XML attributes, so each becomes a child element named after
        /// the property.
        /// </summary>
        public Activities Activities { get; set; }

        public DataObjects DataObjects { get; set; }

        public DataStoreReferences DataStoreReferences { get; set; }

        public Transitions Transitions { get; set; }

        public DataAssociations DataAssociations { get; set; }

        /// <summary>
        /// Starts at Parallel, equal to its DefaultValue, so the attribute is written only for
        /// another ordering.
        /// </summary>
        [XmlAttribute()]
        [DefaultValue(ActivitySetAdHocOrdering.Parallel)]
        public ActivitySetAdHocOrdering AdHocOrdering = ActivitySetAdHocOrdering.Parallel;
    }
}
