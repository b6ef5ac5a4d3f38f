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
    public class StartEvent
    {
        [XmlAttribute("Trigger")]
        public string Trigger;

        [XmlAttribute("Implementation")]
        public string Implementation;

        [XmlAttribute("IsInterrupting")]
        public bool IsInterrupting;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;

        /// <summary>
        /// Same as IsInterrupting.
        /// </summary>
        [XmlIgnore()]
        public bool Interrupting
        {
            get { return this.IsInterrupting; }
            set { this.IsInterrupting = value; }
        }
    }
}
