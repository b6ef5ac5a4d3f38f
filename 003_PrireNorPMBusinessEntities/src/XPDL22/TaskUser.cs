/*
 * Settings of a user task: performers, incoming and outgoing messages, a web service operation and
 * an implementation attribute, with unknown content kept.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Diagnostics;
using MessageType = PrireNor.PM.BusinessEntities.XPDL.MessageType;
using TaskUserImplementation = PrireNor.PM.BusinessEntities.XPDL.TaskUserImplementation;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    public class TaskUser
    {
        public Performers Performers;

        public MessageType MessageIn;

        public MessageType MessageOut;

        public WebServiceOperation WebServiceOperation;

        [XmlAnyElement]
        public System.Xml.XmlElement[] Any;

        /// <summary>
        /// The serializer omits the attribute whenever Implementation equals WebService, so only
        /// other choices appear in the XML.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(TaskUserImplementation.WebService)]
        public TaskUserImplementation Implementation;

        [XmlAnyAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
