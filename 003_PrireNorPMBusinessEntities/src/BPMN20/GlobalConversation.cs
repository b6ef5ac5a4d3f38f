using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20 
{
    /// <summary>
	/// A GlobalConversation is a special type of Collaboration that defines a family of related interacting Conversations
	/// where the Participants are listed. 
    /// </summary>
    [Serializable, DesignerCategory("code")]
    [XmlType(TypeName = "tGlobalConversation", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRootAttribute("globalConversation", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GlobalConversation : Collaboration
    {
        /// <summary>
        /// Gets the element type
        /// </summary>
        public override ElementType ElementType
        {
            get
            {
                return ElementType.GlobalConversation;
            }
        }
    }
}
