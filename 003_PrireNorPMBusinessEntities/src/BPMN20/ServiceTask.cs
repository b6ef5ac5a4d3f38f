using System;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "tServiceTask", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.Xml.Serialization.XmlRootAttribute("serviceTask", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public partial class ServiceTask : Task
    {
        public ServiceTask() : base()
        {
            this.Implementation = "##WebService";
        }

        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "implementation")]
        [DefaultValueAttribute("##WebService")]        
        public string Implementation { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "operationRef")]
        public XmlQualifiedName OperationRef { get; set; }

        /// <summary>
        /// Element type
        /// </summary>
        public override ElementType ElementType
        {
            get { return ElementType.ServiceTask; }
        }

        /// <summary>
        /// Task type
        /// </summary>
        public override TaskType TaskType
        {
            get { return TaskType.Service; }
        }

        /// <summary>
        /// Gets/sets the operation reference
        /// </summary>
        [XmlIgnore]
        public Operation Operation { get; set; }

        /// <summary>
        /// Cost
        /// </summary>
        [XmlIgnore]
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int? BACost { get; set; }

        /// <summary>
        /// Priority
        /// </summary>
        [XmlIgnore]
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int BAPriority { get; set; }

        /// <summary>
        /// Asynchronous
        /// </summary>
        [XmlIgnore]
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public bool? BAIsAsynchronous { get; set; }

        /// <summary>
        /// Retries
        /// </summary>
        [XmlIgnore]
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int? BARetries { get; set; }

        /// <summary>
        /// RetryInterval
        /// </summary>
        [XmlIgnore]
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int? BARetryInterval { get; set; }

        /// <summary>
        /// ShowFeedback
        /// </summary>
        [XmlIgnore]
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public bool? BAShowFeedback { get; set; }

        /// <summary>
        /// Timeout
        /// </summary>
        [XmlIgnore]
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int? BATimeout { get; set; }
    }
}
