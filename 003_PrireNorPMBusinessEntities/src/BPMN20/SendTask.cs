using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20 {
    [Serializable]
    [XmlType(TypeName = "tSendTask", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRoot("sendTask", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [DesignerCategory("code")]
    public class SendTask : Task {
        public SendTask() {
            Implementation = "##WebService";
        }

        [XmlAttribute(AttributeName = "implementation")]
        [DefaultValue("##WebService")]
        public string Implementation { get; set; }

        [XmlAttribute(AttributeName = "messageRef")]
        public XmlQualifiedName MessageRef { get; set; }

        [XmlAttribute(AttributeName = "operationRef")]
        public XmlQualifiedName OperationRef { get; set; }

        public override ElementType ElementType {
            get { return ElementType.SendTask; }
        }

        public override TaskType TaskType {
            get {
                return TaskType.Send;
            }
        }

        /// <summary>
        /// Describes the message associated to the task
        /// </summary>
        public Message Message { get; set; }

        /// <summary>
        /// Describes the operation of the web service.
        /// </summary>
        public Operation Operation { get; set; }
    }
}
