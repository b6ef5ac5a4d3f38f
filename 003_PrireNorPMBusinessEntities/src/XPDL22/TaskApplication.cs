/*
 * Maps an XPDL 2.2 TaskApplication: parameters, data mappings and description are child elements
 * that stay null when absent, while Id and PackageRef are attributes kept as plain strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class TaskApplication
    {
        [XmlElement("ActualParameters")]
        public ActualParameters ActualParameters;

        [XmlElement("DataMappings")]
        public DataMappings DataMappings;

        [XmlElement("Description")]
        public Description Description;

        [XmlAttribute("Id")]
        public string Id;

        [XmlAttribute("PackageRef")]
        public string PackageRef;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }
}
