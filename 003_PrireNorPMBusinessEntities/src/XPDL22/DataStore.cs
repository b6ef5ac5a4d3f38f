/*
 * Describes an XPDL 2.2 data store: its Id, name, capacity string and unlimited flag, an optional
 * DataField and Object child, and unmapped XML kept in Any and AnyAttr.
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
    public class DataStore
    {
        [XmlElement("DataField")]
        public DataField DataField;

        [XmlAttribute("Id")]
        public string Id;

        [XmlAttribute("Name")]
        public string Name;

        [XmlAttribute("Capacity")]
        public string Capacity;

        /// <summary>
        /// Unlimited has no Specified flag, so it is always written, and false when it is absent on
        /// read.
        /// </summary>
        [XmlAttribute("Unlimited")]
        public bool Unlimited;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;

        [XmlElement("Object")]
        public PrireNor.PM.BusinessEntities.XPDL.Object Object;

        /// <summary>
        /// Same as Unlimited.
        /// </summary>
        [XmlIgnore()]
        public bool IsUnlimited
        {
            // IsUnlimited reads and writes the same field. XmlIgnore keeps it out of the XML, so
            // the flag appears only once as the Unlimited attribute.
            get { return this.Unlimited; }
            set { this.Unlimited = value; }
        }
    }
}
