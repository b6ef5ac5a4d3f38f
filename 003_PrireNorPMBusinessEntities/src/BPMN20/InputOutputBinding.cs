using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(TypeName = "tInputOutputBinding", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
	[XmlRoot("ioBinding", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public class InputOutputBinding : BaseElement
    {
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "operationRef")]
        public System.Xml.XmlQualifiedName OperationRef 
        {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "inputDataRef", DataType = "IDREF")]
        public string InputDataRef
        {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "outputDataRef", DataType = "IDREF")]
        public string OutputDataRef
        {
            get;
            set;
        }

        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }

        public InputOutputBinding():base()
        {
                //no default values
        }
    }
}
