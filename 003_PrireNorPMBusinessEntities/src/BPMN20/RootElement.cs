using System;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [Serializable()]
    [XmlType(TypeName = "tRootElement", Namespace = Namespaces.BPMN20)]
    public abstract class RootElement : BaseElement
    {
    }
}
