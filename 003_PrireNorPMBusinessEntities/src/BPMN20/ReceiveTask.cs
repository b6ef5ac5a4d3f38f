using System.Xml.Serialization;
using System.ComponentModel;
using System;
using System.Xml;

namespace PrireNor.PM.BusinessEntities.BPMN20
{


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(TypeName = "tReceiveTask", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRoot("receiveTask", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public class ReceiveTask : Task
    {
        public ReceiveTask()
        {
            this.Implementation = "##WebService";
            this.Instantiate = false;
        }

        [XmlAttribute(AttributeName = "implementation")]
        [DefaultValue("##WebService")]
        public string Implementation
        {
            get;
            set;
        }

        [XmlAttribute(AttributeName = "instantiate")]
        [DefaultValue(false)]
        public bool Instantiate
        {
            get;
            set;
        }

        [XmlAttribute(AttributeName = "messageRef")]
        public System.Xml.XmlQualifiedName MessageRef
        {
            get;
            set;
        }
        
        [XmlAttribute(AttributeName = "operationRef")]
        public System.Xml.XmlQualifiedName OperationRef
        {
            get;
            set;
        }

        public override ElementType ElementType
        {
            get { return ElementType.ReceiveTask; }
        }

        public override TaskType TaskType
        {
            get { return TaskType.Receive; }
        }

        public Message Message
        {
            get;
            set;
        }

        public Operation Operation
        {
            get;
            set;
        }
    }
}
