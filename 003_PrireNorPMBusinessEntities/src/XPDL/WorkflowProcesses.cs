/*
 * Maps the WorkflowProcesses container for XmlSerializer. Each ProcessType item is written as a
 * repeated WorkflowProcess element, and unrecognised content is kept in Any and AnyAttr; the empty
 * constructor lets the serializer create instances.
 */
using System.Xml.Serialization;
using System.Xml;
using System.CodeDom.Compiler;


namespace PrireNor.PM.BusinessEntities.XPDL {
    [System.Xml.Serialization.XmlRootAttribute(IsNullable=false)]
    public class WorkflowProcesses {
        
        [System.Xml.Serialization.XmlElementAttribute("WorkflowProcess")]
        public ProcessType[] WorkflowProcess;
        
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;
        
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;

        public WorkflowProcesses()
		{
        }
    }
}
