namespace PrireNor.PM.BusinessEntities.BPMN20
{
    using System;
    using System.Xml.Serialization;
    
    
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="tCorrelationSubscription", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.Xml.Serialization.XmlRootAttribute("correlationSubscription", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public partial class CorrelationSubscription : BaseElement
    {
        [System.Xml.Serialization.XmlElementAttribute("correlationPropertyBinding")]
        public CorrelationPropertyBinding[] CorrelationPropertyBinding { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="correlationKeyRef")]
        public System.Xml.XmlQualifiedName CorrelationKeyRef { get; set; }

        /// <summary>
        /// Gets the type of the element.
        /// </summary>
        /// <value>The type of the element.</value>
        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }
    }
}
