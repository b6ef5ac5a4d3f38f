using System.Xml.Serialization;
using System;
using System.Diagnostics;
using BlockActivity = PrireNor.PM.BusinessEntities.XPDL.BlockActivity;
using MessageType = PrireNor.PM.BusinessEntities.XPDL.MessageType;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [Serializable]
    [DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.0.30319.1")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    public class WebServiceFaultCatch
    {
        public MessageType Message;

        [XmlElement("TransitionRef", typeof(TransitionRef))]
        [XmlElement("BlockActivity", typeof(BlockActivity))]
        public object Item;

        [XmlAnyElement]
        public System.Xml.XmlElement[] Any;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string FaultName;

        [XmlAnyAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
