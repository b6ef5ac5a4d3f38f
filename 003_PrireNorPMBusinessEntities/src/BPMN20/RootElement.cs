using System;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Base of the model's top-level elements. It is a graphical element because the diagram's data
    /// stores (root elements) are handled in the lists of graphical elements the XPDL 2.2 import builds.
    /// </summary>
    [Serializable()]
    [XmlType(TypeName = "tRootElement", Namespace = Namespaces.BPMN20)]
    public abstract class RootElement : GraphicalElementBase
    {
    }
}
