/*
 * Maps a reference to a data store: its own Id and name, the DataStoreRef attribute holding the
 * referenced store's Id, a state string, graphics and extended attributes.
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
    public class DataStoreReference
    {
        [XmlAttribute("Id")]
        public string Id;

        [XmlAttribute("Name")]
        public string Name;

        /// <summary>
        /// DataStoreRef is a plain string, and nothing here checks that a store with that Id
        /// exists.
        /// </summary>
        [XmlAttribute("DataStoreRef")]
        public string DataStoreRef;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;

        [XmlAttribute("State")]
        public string State;

        [XmlElement("NodeGraphicsInfos")]
        public NodeGraphicsInfos NodeGraphicsInfos;

        /// <summary>
        /// The list is left out when it is null and written inside one ExtendedAttributes wrapper
        /// otherwise.
        /// </summary>
        [XmlArray("ExtendedAttributes")]
        [XmlArrayItem("ExtendedAttribute", IsNullable = false)]
        public List<ExtendedAttribute> ExtendedAttributes;
    }
}
