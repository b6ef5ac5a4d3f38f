/*
 * Maps an XPDL 2.2 TaskSend: message and web service operation are single child elements, fault
 * catches are repeated ones, and Implementation is an enum attribute shared with the XPDL model
 * namespace.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using MessageType = PrireNor.PM.BusinessEntities.XPDL.MessageType;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class TaskSend
    {
        [XmlElement("Message")]
        public MessageType Message;

        [XmlElement("WebServiceOperation")]
        public WebServiceOperation WebServiceOperation;

        /// <summary>
        /// Repeated WebServiceFaultCatch elements go straight into this list with no wrapper
        /// element; it starts empty and stays empty when the XML has none.
        /// </summary>
        [XmlElement("WebServiceFaultCatch")]
        public List<WebServiceFaultCatch> WebServiceFaultCatch = new List<WebServiceFaultCatch>();

        /// <summary>
        /// With no Specified partner this attribute is always written, using the enum's default
        /// value when unset.
        /// </summary>
        [XmlAttribute("Implementation")]
        public PrireNor.PM.BusinessEntities.XPDL.TaskSendImplementation Implementation;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }
}
