using PrireNor.PM.BusinessEntities.Common;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("expression", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FormalExpression))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [Serializable()]
    [XmlType(TypeName = "tExpression", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    public class Expression : BaseElementWithMixedContent
    {
    }
}
