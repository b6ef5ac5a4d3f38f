/*
 * Maps one workflow process for XmlSerializer: header, parameters, activity sets, activities,
 * transitions and related child elements, plus the process attributes. Types from XPDL and XPDL22
 * are mixed through aliases. Members with a DefaultValue are left out of the output when they hold
 * that value, and the Any members keep content not mapped here.
 */
using FormalParameters = PrireNor.PM.BusinessEntities.XPDL22.FormalParameters;
using ExtendedAttribute = PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute;
namespace PrireNor.PM.BusinessEntities.XPDL
{
    using System.Xml.Serialization;

    /// <summary>
    /// The root element is named WorkflowProcess rather than taking the class name, which matches
    /// the name WorkflowProcesses uses for its items.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("WorkflowProcess", IsNullable=false)]
    public class ProcessType
    {
        public ProcessHeader ProcessHeader;
        
        public RedefinableHeader RedefinableHeader;
        
        public FormalParameters FormalParameters;
        
        public ActivitySets ActivitySets;
        
        public Activities Activities;
        
        public Transitions Transitions;
        
        /// <summary>
        /// Written as an ExtendedAttributes wrapper with one child per item; null items are
        /// skipped.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public ExtendedAttribute[] ExtendedAttributes;
        
        public Assignments Assignments;
        
        public PartnerLinks PartnerLinks;
        
        public Object Object;
        
        /// <summary>
        /// Takes an Extensions element, and through the any-element mapping also other unmatched
        /// elements; being a single object, it holds one such element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Extensions", typeof(object))]
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public object Item;
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="NMTOKEN")]
        public string Id;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name;
        
        /// <summary>
        /// The field is not initialised, so a new instance holds the enum's zero value, and the
        /// attribute is left out only when that value equals PUBLIC.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ProcessTypeAccessLevel.PUBLIC)]
        public ProcessTypeAccessLevel AccessLevel;
        
        /// <summary>
        /// The attribute is named ProcessType while the field is Processtype, so renaming the field
        /// does not change the XML.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("ProcessType")]
        [System.ComponentModel.DefaultValueAttribute(ProcessTypeProcessType.None)]
        public ProcessTypeProcessType Processtype;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ProcessTypeStatus.None)]
        public ProcessTypeStatus Status;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool SuppressJoinFailure;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool EnableInstanceCompensation;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AdHoc;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AdHocCompletionCondition;
        
        /// <summary>
        /// Initialiser and default agree, so a new instance omits AdHocOrdering until it is changed
        /// from Parallel.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ProcessTypeAdHocOrdering.Parallel)]
        public ProcessTypeAdHocOrdering AdHocOrdering = ProcessTypeAdHocOrdering.Parallel;
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="NMTOKEN")]
        public string DefaultStartActivitySetId;
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="NMTOKEN")]
        public string DefaultStartActivityId;
        
        public InputSets InputSets;
        
        public OutputSets OutputSets;
        
        /// <summary>
        /// Each item becomes a DataFields, Applications or Participants element according to its
        /// runtime type, in array order; any other type cannot be serialized.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("DataFields", typeof(DataFields))]
        [System.Xml.Serialization.XmlElementAttribute("Applications", typeof(Applications))]
        [System.Xml.Serialization.XmlElementAttribute("Participants", typeof(Participants))]
        public object[] Items;
        
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
