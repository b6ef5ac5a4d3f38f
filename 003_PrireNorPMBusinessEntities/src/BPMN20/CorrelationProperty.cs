using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "tCorrelationProperty", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRoot("correlationProperty", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public partial class CorrelationProperty : RootElement
    {
        /// <summary>
        /// Gets or sets the correlation property retrieval expression.
        /// </summary>
        /// <value>The correlation property retrieval expression.</value>
        [System.Xml.Serialization.XmlElementAttribute("correlationPropertyRetrievalExpression")]
        public CorrelationPropertyRetrievalExpression[] CorrelationPropertyRetrievalExpression { get; set; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public override string DisplayName{ get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        public System.Xml.XmlQualifiedName Type { get; set; }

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
