using System;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20
{


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(TypeName = "tLoopCharacteristics", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
	[XmlInclude(typeof(StandardLoopCharacteristics))]
	[XmlInclude(typeof(MultiInstanceLoopCharacteristics))]
    [XmlRoot("loopCharacteristics", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public abstract class LoopCharacteristics : BaseElement
    {
        private int _loopCounter;
        /// <summary>
        /// Gets or sets the LoopCounter (in case of defined loop task)
        /// </summary>
        public int LoopCounter
        {
            get { return _loopCounter; }
            set { _loopCounter = value; }
        }

        protected LoopCharacteristics()
        {
        }
    }
}
