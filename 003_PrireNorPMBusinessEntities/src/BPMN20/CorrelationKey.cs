using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "tCorrelationKey", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRoot("correlationKey", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public partial class CorrelationKey : BaseElement
    {
        /// <summary>
        /// Gets or sets the correlation property ref.
        /// </summary>
        /// <value>The correlation property ref.</value>
        [System.Xml.Serialization.XmlElementAttribute("correlationPropertyRef")]
        public System.Xml.XmlQualifiedName[] CorrelationPropertyRef { get; set; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public override string DisplayName{ get; set; }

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
