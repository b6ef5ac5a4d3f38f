/*
 * Maps one XPDL 2.2 WorkflowProcess element for XmlSerializer; serialized as a root it is named
 * WorkflowProcess, not ProcessType. Untagged members become child elements, members marked
 * XmlAttribute become attributes, and Any and AnyAttr keep unrecognised elements and attributes so
 * they survive a read followed by a write. Any attribute with a DefaultValue is left out of the
 * output while it holds that value.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using Object = PrireNor.PM.BusinessEntities.XPDL.Object;
using PartnerLinks = PrireNor.PM.BusinessEntities.XPDL.PartnerLinks;
using ProcessTypeAccessLevel = PrireNor.PM.BusinessEntities.XPDL.ProcessTypeAccessLevel;
using ProcessTypeAdHocOrdering = PrireNor.PM.BusinessEntities.XPDL.ProcessTypeAdHocOrdering;
using ProcessTypeProcessType = PrireNor.PM.BusinessEntities.XPDL.ProcessTypeProcessType;
using ProcessTypeStatus = PrireNor.PM.BusinessEntities.XPDL.ProcessTypeStatus;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    /// <summary>
    /// An XPDL 2.2 workflow process: its header, activity sets, data inputs and outputs, and the
    /// flow it holds (shared with activity sets through IProcess).
    /// </summary>
    [XmlType(Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot("WorkflowProcess", Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class ProcessType : IProcess
    {
        /// <summary>
        /// Child fields are written in declaration order, so moving one changes where its element
        /// appears.
        /// </summary>
        public ProcessHeader ProcessHeader;

        public RedefinableHeader RedefinableHeader;

        public FormalParameters FormalParameters;

        public InputSets InputSets;

        public OutputSets OutputSets;

        /// <summary>
        /// DataFields, Applications and Participants share one list in document order. The runtime
        /// type of each item decides its element name.
        /// </summary>
        [XmlElement("DataFields", typeof(DataFields))]
        [XmlElement("Applications", typeof(Applications))]
        [XmlElement("Participants", typeof(Participants))]
        public object[] Items;

        public ActivitySets ActivitySets;

        public DataInputOutputs DataInputOutputs;

        public DataObjects DataObjects { get; set; }

        public DataStoreReferences DataStoreReferences { get; set; }

        public Activities Activities { get; set; }

        public Transitions Transitions { get; set; }

        public DataAssociations DataAssociations { get; set; }

        /// <summary>
        /// Written as an ExtendedAttributes wrapper with one ExtendedAttribute child per item;
        /// never null after construction.
        /// </summary>
        [XmlArrayItem("ExtendedAttribute", IsNullable = false)]
        public List<ExtendedAttribute> ExtendedAttributes = new List<ExtendedAttribute>();

        public Assignments Assignments;

        public PartnerLinks PartnerLinks;

        public Object Object;

        [XmlAnyElement]
        public XmlElement[] Any;

        /// <summary>
        /// Must be a valid NMTOKEN, so it cannot contain whitespace.
        /// </summary>
        [XmlAttribute(DataType = "NMTOKEN")]
        public string Id;

        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        [DefaultValue(ProcessTypeAccessLevel.PUBLIC)]
        public ProcessTypeAccessLevel AccessLevel;

        /// <summary>
        /// Written under the attribute name ProcessType; the field is named Processtype so it does
        /// not clash with the class name.
        /// </summary>
        [XmlAttribute("ProcessType")]
        [DefaultValue(ProcessTypeProcessType.None)]
        public ProcessTypeProcessType Processtype;

        /// <summary>
        /// None is omitted on write, so a status appears only once it is set to another value.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(ProcessTypeStatus.None)]
        public ProcessTypeStatus Status;

        /// <summary>
        /// Written only when true, since false is the DefaultValue; a missing attribute reads as
        /// false.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool SuppressJoinFailure;

        [XmlAttribute]
        [DefaultValue(false)]
        public bool EnableInstanceCompensation;

        [XmlAttribute]
        [DefaultValue(false)]
        public bool AdHoc;

        [XmlAttribute]
        public string AdHocCompletionCondition;

        /// <summary>
        /// Initialised to Parallel, matching its DefaultValue, so a new process omits AdHocOrdering
        /// until it is changed, and a document without the attribute reads as Parallel.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(ProcessTypeAdHocOrdering.Parallel)]
        public ProcessTypeAdHocOrdering AdHocOrdering = ProcessTypeAdHocOrdering.Parallel;

        /// <summary>
        /// Both start ids must be NMTOKEN values; either can be null, in which case its attribute
        /// is not written.
        /// </summary>
        [XmlAttribute(DataType = "NMTOKEN")]
        public string DefaultStartActivitySetId;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string DefaultStartActivityId;

        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr;
    }
}
