using System;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// EndPoints are flow elements that exist solely for connecting message flow, 
    /// they denote inbound and outbound for collaborations
    /// </summary>
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [XmlType(TypeName="tEndPoint", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRootAttribute("endPoint", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable=false)]
    [DesignerCategory("code")]
    public class EndPoint : RootElement
    {
        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }
    }
}
