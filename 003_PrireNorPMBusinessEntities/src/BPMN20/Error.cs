using System;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="tError", Namespace = Namespaces.BPMN20)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("error", Namespace = Namespaces.BPMN20, IsNullable=false)]
    public class Error : RootElement
    {
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "name")]
        public override string DisplayName { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "errorCode")]
        public string ErrorCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "structureRef")]
        public XmlQualifiedName StructureRef { get; set; }

        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }
    }
}
