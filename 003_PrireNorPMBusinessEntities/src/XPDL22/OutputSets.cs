/*
 * Holds the output sets of an XPDL 2.2 element as a list of OutputSet children, keeping
 * unrecognised elements and attributes.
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
    public class OutputSets
    {
        [XmlElement("OutputSet")]
        public List<OutputSet> OutputSet = new List<OutputSet>();

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;

        /// <summary>
        /// Same list as OutputSet.
        /// </summary>
        [XmlIgnore()]
        public List<OutputSet> Items
        {
            // Items gets and replaces the same list object, so a change through either property
            // changes what is serialized. The serializer ignores Items, so the sets are written
            // only once.
            get { return this.OutputSet; }
            set { this.OutputSet = value; }
        }
    }
}
