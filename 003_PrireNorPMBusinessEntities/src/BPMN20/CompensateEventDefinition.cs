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
    [XmlType(TypeName = "tCompensateEventDefinition", Namespace = Namespaces.BPMN20)]
    [XmlRoot("compensateEventDefinition", Namespace = Namespaces.BPMN20, IsNullable = false)]
    [Serializable]
    public class CompensateEventDefinition : EventDefinition
    {
        /// <remarks/>
        [XmlAttribute(AttributeName = "waitForCompletion")]
        public bool WaitForCompletion { get; set; }

        /// <remarks/>
        [XmlIgnore()]
        public bool WaitForCompletionSpecified { get; set; }

        /// <remarks/>
        [XmlAttribute(AttributeName = "activityRef")]
        public XmlQualifiedName ActivityRef { get; set; }

        #region Overrides
        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }

        [XmlIgnore()]
        public override EventDefinitionType EventDefinitionType
        {
            get { return EventDefinitionType.Compensation; }
        }
        #endregion

        [XmlIgnore()]
        public Activity Activity { get; set; }
    }
}
