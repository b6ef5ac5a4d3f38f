using System;
using System.CodeDom.Compiler;
using PrireNor.PM.BusinessEntities.Common;
using System.Xml.Serialization;
using System.Diagnostics;
using System.ComponentModel;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [SerializableAttribute]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [XmlType(TypeName = "tImplicitThrowEvent", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRootAttribute("implicitThrowEvent", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public class ImplicitThrowEvent : ThrowEvent
    {
        public override ElementType ElementType
        {
            get
            {
                return ElementType.Other;
            }
        }

        [XmlIgnore]
        public override EventType EventType
        {
            get
            {
                return EventType.Implicit;
            }
        }
    }
}
