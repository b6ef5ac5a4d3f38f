/*
 * Abstract base for elements placed in a process flow; it maps the DisplayName override to the XML
 * name attribute for every subclass.
 */
using System;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [Serializable()]
    [XmlType(TypeName = "tFlowElement", Namespace = Namespaces.BPMN20)]
    public abstract class FlowElement : GraphicalElementBase
    {
        [XmlAttribute(AttributeName = "name")]
        public override string DisplayName { get; set; }
    }
}
