using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// RelationshipDirection defines whether the relationship is directional or not, and if so, 
    /// what is the direction.
    /// </summary>
    /// <category>BPMN 2.0 - Types</category>
    /// <seealso cref="Association"/>
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public enum RelationshipDirection
    {
        /// <summary>
        /// No direction.
        /// </summary>
        None,
        /// <summary>
        /// Forward.
        /// </summary>
        Forward,
        /// <summary>
        /// Backward.
        /// </summary>
        Backward,
        /// <summary>
        /// Forward and backward.
        /// </summary>
        Both
    }
}
