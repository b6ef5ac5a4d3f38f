using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Diagnostics;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [SerializableAttribute]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [XmlType(TypeName = "tConversationLink", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRootAttribute("conversationLink", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public class ConversationLink : GraphicalElementBase
    {
        #region Public Properties
        [XmlAttribute(AttributeName = "name")]
        public override string DisplayName { get; set; }

        [XmlAttribute(AttributeName = "sourceRef")]
        public System.Xml.XmlQualifiedName SourceRef { get; set; }

        [XmlAttribute(AttributeName = "targetRef")]
        public System.Xml.XmlQualifiedName TargetRef { get; set; }

        public override ElementType ElementType
        {
            get
            {
                return ElementType.ConversationLink;
            }
        }
        #endregion
    }
}
