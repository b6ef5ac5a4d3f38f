using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
namespace PrireNor.PM.BusinessEntities.BPMN20
{  
	[XmlRoot("signal", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable=false)]
	[GeneratedCode("xsd", "4.0.30319.1")]
	[Serializable()]
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[XmlType(TypeName="tSignal", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL")]
	public class Signal : RootElement
	{
		[XmlAttribute(AttributeName="name")]
		public override string DisplayName { get; set; }

		[XmlAttribute(AttributeName="structureRef")]
		public XmlQualifiedName StructureRef { get; set; }
		
        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }
	}
}
