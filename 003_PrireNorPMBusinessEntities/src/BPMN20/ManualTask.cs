using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
namespace PrireNor.PM.BusinessEntities.BPMN20
{  
	[XmlRoot("manualTask", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable=false)]
	[GeneratedCode("xsd", "4.0.30319.1")]
	[Serializable()]
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[XmlType(TypeName="tManualTask", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL")]
	public class ManualTask : Task
	{
        public override ElementType ElementType
        {
            get { return ElementType.ManualTask; }
        }

        public override TaskType TaskType
        {
            get { return TaskType.Manual; }
        }
	}
}
