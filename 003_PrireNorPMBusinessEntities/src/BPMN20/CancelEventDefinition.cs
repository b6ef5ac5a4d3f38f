using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Specifies a Cancel event definition.
    /// </summary>
    [Serializable, DesignerCategory("code")]
    [XmlType(TypeName = "tCancelEventDefinition", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRootAttribute("cancelEventDefinition", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class CancelEventDefinition : EventDefinition
    {
        /// <summary>
        /// Gets the element type
        /// </summary>
        public override ElementType ElementType
        {
            get
            {
                return ElementType.Other;
            }
        }

        [XmlIgnore]
        public override EventDefinitionType EventDefinitionType
        {
            get { return EventDefinitionType.Cancel; }
        }
    }
}
