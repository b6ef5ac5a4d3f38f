using System;
using System.Xml.Serialization;
using System.Xml;
using TriggerResultMessage = PrireNor.PM.BusinessEntities.XPDL.TriggerResultMessage;
using TriggerResultSignal = PrireNor.PM.BusinessEntities.XPDL.TriggerResultSignal;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.Xml.Serialization.XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Serializable]
    public class ResultMultiple
    {
        public TriggerResultMessage TriggerResultMessage;

        public TriggerEscalation TriggerEscalation;
        
        public object TriggerResultCancel;

        public TriggerResultCompensation TriggerResultCompensation;

        public object ResultTerminate;

        public ResultError ResultError;

        public TriggerResultSignal TriggerResultSignal;

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
