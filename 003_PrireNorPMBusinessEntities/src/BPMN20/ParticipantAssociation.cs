using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Xml;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName = "tParticipantAssociation", Namespace = Namespaces.BPMN20)]
    [XmlRoot("participantAssociation", Namespace = Namespaces.BPMN20, IsNullable = false)]
    [Serializable]
    public class ParticipantAssociation : BaseElement
    {
        [XmlElement("innerParticipantRef")]
        public XmlQualifiedName InnerParticipantRef { get; set; }

        [XmlElement("outerParticipantRef")]
        public XmlQualifiedName OuterParticipantRef { get; set; }

        #region Overrides
        public override ElementType ElementType
        {
            get { return ElementType.ParticipantAssociation; }
        }
        #endregion
    }
}
