using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Xml;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <remarks/>
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName = "tSignalEventDefinition", Namespace = Namespaces.BPMN20)]
    [XmlRoot("signalEventDefinition", Namespace = Namespaces.BPMN20, IsNullable = false)]
    [Serializable]
    public class SignalEventDefinition : EventDefinition
    {
        /// <remarks/>
        [XmlAttribute(AttributeName = "signalRef")]
        public XmlQualifiedName SignalRef { get; set; }

        #region Overrides
        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }

        public override EventDefinitionType EventDefinitionType
        {
            get { return EventDefinitionType.Signal; }
        }
        #endregion

        [XmlIgnore()]
        public Signal Signal { get; set; }
    }

}
