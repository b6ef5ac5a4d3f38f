using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.Xml;
using System.Diagnostics;
using System.ComponentModel;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <remarks/>
    [XmlType(TypeName = "tCorrelationPropertyRetrievalExpression", Namespace = Namespaces.BPMN20)]
    [XmlRoot("correlationPropertyRetrievalExpression", Namespace = Namespaces.BPMN20, IsNullable = false)]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [Serializable]
    public class CorrelationPropertyRetrievalExpression : BaseElement
    {

        /// <remarks/>
        [XmlElement("messagePath")]
        public FormalExpression MessagePath { get; set; }

        /// <remarks/>
        [XmlAttribute(AttributeName = "messageRef")]
        public XmlQualifiedName MessageRef { get; set; }

        #region Overrides
        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }
        #endregion
    }

}
