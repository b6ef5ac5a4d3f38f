/*
 * Models a sub-conversation that nests conversation nodes, including further sub-conversations, so
 * the XML tree can recurse to any depth. Each child's element name follows its runtime type.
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
    [XmlType(TypeName = "tSubConversation", Namespace = Namespaces.BPMN20)]
    [XmlRoot("subConversation", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class SubConversation : ConversationNode
    {
        /// <summary>
        /// The list starts empty, not null, for new instances.
        /// </summary>
        [XmlElement("callConversation", typeof(CallConversation))]
        [XmlElement("conversation", typeof(Conversation))]
        [XmlElement("subConversation", typeof(SubConversation))]
        public List<ConversationNode> ConversationNodes { get; set; } = new List<ConversationNode>();

        public override ElementType ElementType
        {
            get { return ElementType.SubConversation; }
        }
    }
}
