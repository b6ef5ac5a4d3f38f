using System;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    ///<remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "tTerminateEventDefinition", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.Xml.Serialization.XmlRootAttribute("terminateEventDefinition", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public partial class TerminateEventDefinition : EventDefinition
    {
        public override ElementType ElementType
        {
            get
            {
                return BusinessEntities.BPMN20.ElementType.Other;
            }
        }

        public override EventDefinitionType EventDefinitionType
        {
            get
            {
                return BusinessEntities.BPMN20.EventDefinitionType.Terminate;
            }
        }
    }
}
