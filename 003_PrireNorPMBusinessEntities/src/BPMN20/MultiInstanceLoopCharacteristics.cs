using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using System;
using System.ComponentModel;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(TypeName = "tMultiInstanceLoopCharacteristics", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRoot("multiInstanceLoopCharacteristics", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public class MultiInstanceLoopCharacteristics : LoopCharacteristics
    {
        public MultiInstanceLoopCharacteristics()
        {
            this._complexBehaviorDefinition = new ElementCollection<ComplexBehaviorDefinition>();
            IsSequential = false;
            Behavior = MultiInstanceFlowCondition.All;
        }

        public Expression LoopCardinality
        {
            get;
            set;
        }

        public System.Xml.XmlQualifiedName LoopDataInputRef
        {
            get;
            set;
        }

        public System.Xml.XmlQualifiedName LoopDataOutputRef
        {
            get;
            set;
        }

        public DataInput InputDataItem
        {
            get;
            set;
        }

        public DataOutput OutputDataItem
        {
            get;
            set;
        }

        private ElementCollection<ComplexBehaviorDefinition> _complexBehaviorDefinition;
        [System.Xml.Serialization.XmlElementAttribute("complexBehaviorDefinition")]
        public ElementCollection<ComplexBehaviorDefinition> ComplexBehaviorDefinition
        {
            get { return _complexBehaviorDefinition; }
            set { _complexBehaviorDefinition = CommonUtil.EnsureNotNull<ElementCollection<ComplexBehaviorDefinition>>(value); }
        }

        public Expression CompletionCondition
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "isSequential")]
        [DefaultValue(false)]
        public bool IsSequential
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "behavior")]
        [DefaultValue(MultiInstanceFlowCondition.All)]
        public MultiInstanceFlowCondition Behavior
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "oneBehaviorEventRef")]
        public System.Xml.XmlQualifiedName OneBehaviorEventRef
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "noneBehaviorEventRef")]
        public System.Xml.XmlQualifiedName NoneBehaviorEventRef
        {
            get;
            set;
        }

        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }
	}
}
