using System;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;


namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]				
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "tPerformer", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.Xml.Serialization.XmlRootAttribute("performer", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
	[System.Xml.Serialization.XmlInclude(typeof(HumanPerformer))]
	[System.Xml.Serialization.XmlInclude(typeof(PotentialOwner))]
    public partial class Performer : ResourceRole
    {
    }
}
