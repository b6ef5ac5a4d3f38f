using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [Serializable()]
    [XmlType(TypeName = "tText", Namespace = Namespaces.BPMN20)]
    public class Text
    {
        [XmlText]
        [XmlAnyElement]
        public XmlNode[] Any { get; set; }

        public Text Clone()
        {
            return (Text)this.MemberwiseClone();
        }
    }
}
