/*
 * Maps an XPDL 2.2 InputSets element, turning each InputSet child into one entry of a list that
 * Items also exposes without being serialized itself.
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
    public class InputSets
    {
        /// <summary>
        /// Starts empty rather than null, so callers can add without a check; reading appends one
        /// entry per InputSet element, in document order.
        /// </summary>
        [XmlElement("InputSet")]
        public List<InputSet> InputSet = new List<InputSet>();

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;

        /// <summary>
        /// Same list as InputSet.
        /// </summary>
        [XmlIgnore()]
        public List<InputSet> Items
        {
            get { return this.InputSet; }
            // Assigning Items replaces the InputSet field itself, so both names always reach the
            // same list; XmlIgnore keeps the list from being written a second time.
            set { this.InputSet = value; }
        }
    }
}
