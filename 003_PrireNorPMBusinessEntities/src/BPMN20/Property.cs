using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "tProperty", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRoot("property", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public partial class Property : BaseElement, IItemAwareElement, Common.IElement
    {
        /// <summary>
        /// Gets or sets the data state.
        /// </summary>
        /// <value>The data state.</value>
        [System.Xml.Serialization.XmlElementAttribute("dataState")]
        public DataState DataState { get; set; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public override string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the item subject ref id.
        /// </summary>
        /// <value>The item subject ref id.</value>
        [System.Xml.Serialization.XmlAttributeAttribute("itemSubjectRef")]
        public System.Xml.XmlQualifiedName ItemSubjectRefId { get; set; }

        /// <summary>
        /// Gets the type of the element.
        /// </summary>
        /// <value>The type of the element.</value>
        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }

        /// <summary>
        /// Gets or sets the item subject ref.
        /// </summary>
        /// <value>The item subject ref.</value>
        [XmlIgnore]
        public ItemDefinition ItemSubjectRef { get; set; }
    }
}
