using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
	/// An AdHocSubProcess is a specialized version of a SubProcess. An Ad-hoc sub-process
	/// is defined as a collection of tasks with no REQUIRED sequence relationship. It has its own marker 
	/// to indicate this type of sub-process and it MAY NOT have incoming or outgoin Sequence Flow. 
	/// An Ad-hoc sub-process MUST have the DI information.
    /// </summary>
    [Serializable, DesignerCategory("code")]
    [XmlType(TypeName = "tAdHocSubProcess", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRoot("adHocSubProcess", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class AdHocSubProcess : SubProcess
    {
        /// <summary>
        /// Initializes the subprocess
        /// </summary>
        public AdHocSubProcess()
            : base()
        {
            CancelRemainingInstances = true;
        }

        [XmlElement(ElementName = "completionCondition")]
        public Expression CompletionCondition { get; set; }

        [XmlAttribute(AttributeName = "cancelRemainingInstances")]
        [DefaultValue(true)]
        public bool CancelRemainingInstances { get; set; }

        [XmlAttribute(AttributeName = "ordering")]
        public AdHocOrdering Ordering { get; set; }

        [XmlIgnore()]
        public bool OrderingSpecified { get; set; }         

        public override ElementType ElementType
        {
            get
            {
                return ElementType.SubProcess;
            }
        }

        /// <summary>
        /// Gets the subprocess type
        /// </summary>
        public override SubProcessType SubProcessType
        {
            get
            {
                return SubProcessType.AdHoc;
            }
        }
    }
}
