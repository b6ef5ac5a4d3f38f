using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    /// <summary>
    /// The processes of an XPDL 2.2 package; repeated WorkflowProcess elements, no wrapper.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class WorkflowProcesses
    {
        [XmlElement("WorkflowProcess")]
        public List<ProcessType> WorkflowProcess = new List<ProcessType>();

        [XmlAnyElement]
        public XmlElement[] Any;

        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr;
    }
}
