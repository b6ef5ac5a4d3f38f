/*
 * BPMN 2.0 callConversation: a conversation node that calls a collaboration by qualified name and
 * maps participants through participantAssociation elements. The list starts empty, so new objects
 * can add associations at once. Each item is written as its own participantAssociation element.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [Serializable()]
    [XmlType(TypeName = "tCallConversation", Namespace = Namespaces.BPMN20)]
    [XmlRoot("callConversation", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class CallConversation : ConversationNode
    {
        [XmlElement("participantAssociation")]
        public List<ParticipantAssociation> ParticipantAssociations { get; set; } = new List<ParticipantAssociation>();

        [XmlAttribute(AttributeName = "calledCollaborationRef")]
        public XmlQualifiedName CalledCollaborationRef { get; set; }

        public override ElementType ElementType
        {
            get { return ElementType.CallConversation; }
        }
    }
}
