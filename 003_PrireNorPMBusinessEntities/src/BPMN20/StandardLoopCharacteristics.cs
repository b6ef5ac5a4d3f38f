using System.Xml.Serialization;
using System;
using System.Xml.Schema;
using System.ComponentModel;

namespace PrireNor.PM.BusinessEntities.BPMN20
{


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(TypeName = "tStandardLoopCharacteristics", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRoot("standardLoopCharacteristics", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public class StandardLoopCharacteristics : LoopCharacteristics
    {
        public StandardLoopCharacteristics()
        {
            this._testBefore = false;
        }

        public Expression LoopCondition
        {
            get;
            set;
        }

        private bool _testBefore;
        [XmlAttribute(AttributeName = "testBefore")]
        [DefaultValue(false)]
        public bool TestBefore
        {
            get { return _testBefore; }
            set { _testBefore = value; }
        }

        [XmlAttribute(AttributeName = "loopMaximum")]
        public int LoopMaximum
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
