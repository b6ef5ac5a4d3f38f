using System.Xml;
using System.Xml.Serialization;
using EndPoint = PrireNor.PM.BusinessEntities.XPDL22.EndPoint;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    /// <remarks/>
    [System.Xml.Serialization.XmlRootAttribute(IsNullable=false)]
    public class SubFlow {
    
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("DataMappings", typeof(DataMappings))]
        [System.Xml.Serialization.XmlElementAttribute("ActualParameters", typeof(ActualParameters))]
        public object Item;
    
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElement()]
        public System.Xml.XmlElement[] Any;
    
        /// <remarks/>
        [System.Xml.Serialization.XmlAttribute()]
        public string Id;
    
        /// <remarks/>
        [System.Xml.Serialization.XmlAttribute()]
        public string Name;
    
        /// <remarks/>
        [System.Xml.Serialization.XmlAttribute(DataType="NMTOKEN")]
        public string PackageRef;
    
        /// <remarks/>
        [System.Xml.Serialization.XmlAttribute()]
        public string InstanceDataField;
    
        /// <remarks/>
        [System.Xml.Serialization.XmlAttribute(DataType="NMTOKEN")]
        public string StartActivitySetId;
    
        /// <remarks/>
        [System.Xml.Serialization.XmlAttribute(DataType="NMTOKEN")]
        public string StartActivityId;
    
        /// <remarks/>
        public EndPoint EndPoint;
    
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(SubFlowView.COLLAPSED)]
        [System.Xml.Serialization.XmlAttribute()]
        public SubFlowView View;
    
        /// <remarks/>
        [System.Xml.Serialization.XmlAttribute()]
        [System.ComponentModel.DefaultValueAttribute(SubFlowExecution.SYNCHR)]
        public SubFlowExecution Execution = SubFlowExecution.SYNCHR;
    
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }

    
}
