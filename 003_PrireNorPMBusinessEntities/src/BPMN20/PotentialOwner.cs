using System.Xml.Serialization;
using System;


namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(TypeName = "tPotentialOwner", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRoot("potentialOwner", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public class PotentialOwner : HumanPerformer
    {
        public PotentialOwner() : base() { }

    }
}
