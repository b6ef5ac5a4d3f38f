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
    public class ExtendedAttribute
    {
        [XmlAttribute("Name")]
        public string Name;

        [XmlAttribute("Value")]
        public string Value;

        // Mixed content: the text and the child elements of the attribute.

        // [XmlText] and [XmlAnyElement] on one member keep them in document order.

        [XmlText()]

        [XmlAnyElement()]

        public XmlNode[] Any;
    }
}
