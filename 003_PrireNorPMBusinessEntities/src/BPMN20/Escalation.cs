using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("escalation", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [Serializable()]
    [XmlType(TypeName = "tEscalation", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    public class Escalation : RootElement
    {
        #region Attributes

        [XmlAttribute(AttributeName = "name")]
        public override string DisplayName { get; set; }

        [XmlAttribute(AttributeName = "escalationCode")]
        public string EscalationCode { get; set; }

        [XmlAttribute(AttributeName = "structureRef")]
        public XmlQualifiedName StructureRef { get; set; }

        #endregion

        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }
    }
}
