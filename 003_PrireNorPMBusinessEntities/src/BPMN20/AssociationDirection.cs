using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// AssociationDirection defines whether the Association has a direction, 
    /// and is so, whether it is one or two directional..
    /// </summary>
    /// <category>BPMN 2.0 - Types</category>
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public enum AssociationDirection
    {
        /// <summary>
        /// No direction.
        /// </summary>
        None,
        /// <summary>
        /// One direction.
        /// </summary>
        One,
        /// <summary>
        /// Both directions.
        /// </summary>
        Both
    }
}
