using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
namespace PrireNor.PM.BusinessEntities.BPMN20
{
	[XmlRoot("conversationAssociation", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable=false)]
	[GeneratedCode("xsd", "4.0.30319.1")]
	[Serializable()]
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[XmlType(TypeName="tConversationAssociation", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL")]
	public class ConversationAssociation : GraphicalElementBase
	{
		[XmlAttribute(AttributeName="innerConversationNodeRef")]
		public XmlQualifiedName InnerConversationNodeRef {get;set;}
		
		[XmlAttribute(AttributeName="outerConversationNodeRef")]
		public XmlQualifiedName OuterConversationNodeRef {get;set;}

        public override ElementType ElementType
        {
            get { return ElementType.ConversationAssociation; }
        }
	}
}
