namespace PrireNor.PM.BusinessEntities.BPMN20
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Defines the Call Choreography Element class
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "tCallChoreography", 
        Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.Xml.Serialization.XmlRootAttribute("callChoreography", 
        Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public partial class CallChoreography : ChoreographyActivity
    {
        /// <summary>
        /// Gets or sets the participant association.
        /// </summary>
        /// <value>
        /// The participant association.
        /// </value>
        [System.Xml.Serialization.XmlElementAttribute("participantAssociation")]
        public ParticipantAssociation[] ParticipantAssociation { get; set; }

        /// <summary>
        /// Gets or sets the called choreography reference.
        /// </summary>
        /// <value>
        /// The called choreography reference.
        /// </value>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "calledChoreographyRef")]
        public System.Xml.XmlQualifiedName CalledChoreographyRef { get; set; }

        /// <summary>
        /// Gets the type of the element.
        /// </summary>
        /// <value>
        /// The type of the element.
        /// </value>
        public override ElementType ElementType
        {
            get { return ElementType.CallChoreography; }
        }
    }
}
