using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
namespace PrireNor.PM.BusinessEntities.BPMN20
{  
	[XmlRoot("globalChoreographyTask", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable=false)]
	[GeneratedCode("xsd", "4.0.30319.1")]
	[Serializable()]
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[XmlType(TypeName="tGlobalChoreographyTask", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL")]
	public class GlobalChoreographyTask : Choreography
	{
		[XmlAttribute(AttributeName="initiatingParticipantRef")]
		public XmlQualifiedName InitiatingParticipantRef {get;set;}
	}
}
