using System;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="tInclusiveGateway", Namespace = Namespaces.BPMN20)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("inclusiveGateway", Namespace = Namespaces.BPMN20, IsNullable=false)]
    public class InclusiveGateway : Gateway, IGatewayWithDefaultSequenceFlow, IElement
    {
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "IDREF", AttributeName = "default")]
        public string Default { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public SequenceFlow DefaultSequenceFlow { get; set; }

        public override ElementType ElementType
        {
            get { return ElementType.InclusiveGateway; }
        }

        public override GatewayType GatewayType
        {
            get { return GatewayType.Inclusive; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [Property(false, false, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public Guid BATaskToSynch { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="tExclusiveGateway", Namespace = Namespaces.BPMN20)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("exclusiveGateway", Namespace = Namespaces.BPMN20, IsNullable=false)]
    public class ExclusiveGateway : Gateway, IGatewayWithDefaultSequenceFlow, IElement
    {
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "IDREF", AttributeName = "default")]
        public string Default { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public SequenceFlow DefaultSequenceFlow { get; set; }

        public override ElementType ElementType
        {
            get { return ElementType.ExclusiveGateway; }
        }

        public override GatewayType GatewayType
        {
            get { return GatewayType.Exclusive; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MarkerVisible { get; set; }
    }
}
