using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(TypeName = "tAssignment", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRootAttribute("assignment", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class Assignment : BaseElement
    {
        [XmlElement("from")]
        public Expression From { get; set; }

        [XmlElement("to")]
        public Expression To { get; set; }

        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }
    }
}
