/*
 * Groups DataMapping elements under one DataMappings element, and carries unmapped children and
 * attributes in Any and AnyAttr.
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
    public class DataMappings
    {
        /// <summary>
        /// The list is created empty rather than null.
        /// </summary>
        [XmlElement("DataMapping")]
        public List<DataMapping> DataMapping = new List<DataMapping>();

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }
}
