namespace PrireNor.PM.BusinessEntities.BPMN20
{
    using System;
    using System.Xml.Serialization;
    using System.Collections.Generic;

    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "tRelationship", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.Xml.Serialization.XmlRootAttribute("relationship", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [Serializable]
    public partial class Relationship : BaseElement
    {
        public Relationship() {
            this.Source = new List<string>();
            this.Target = new List<string>();
        }

        [System.Xml.Serialization.XmlElementAttribute("source")]
        public List<string> Source{ get; set;}

        [System.Xml.Serialization.XmlElementAttribute("target")]
        public List<string> Target{ get; set;}
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="type")]
        public string Type{ get; set;}

        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="direction")]
        public RelationshipDirection Direction{ get; set;}

        [System.Xml.Serialization.XmlIgnore]
        public bool DirectionSpecified{ get; set;}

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
