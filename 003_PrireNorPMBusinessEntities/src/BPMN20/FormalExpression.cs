using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.ComponentModel;
using PrireNor.PM.BusinessEntities.Common;
using System.Diagnostics;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [SerializableAttribute]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [XmlType(TypeName = "tFormalExpression", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRootAttribute("formalExpression", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public class FormalExpression : Expression
    {

        #region Public Properties
        [XmlAttribute(DataType = "anyURI", AttributeName = "language")]
        public string Language { get; set; }

        [XmlAttribute(AttributeName = "evaluatesToTypeRef")]
        public System.Xml.XmlQualifiedName EvaluatesToTypeRef { get; set; }
        #endregion

    }
}
