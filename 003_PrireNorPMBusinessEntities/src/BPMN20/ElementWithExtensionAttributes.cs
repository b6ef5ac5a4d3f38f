using System;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Base of the BPMN 2.0 elements: keeps the attributes of other namespaces (extension attributes).
    /// </summary>
    [Serializable()]
    public abstract class ElementWithExtensionAttributes
    {
        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr { get; set; }
    }
}
