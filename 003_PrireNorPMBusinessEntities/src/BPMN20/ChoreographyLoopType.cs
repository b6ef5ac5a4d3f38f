using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// ChoreographyLoopType specifies the execution semantics of the Choreography.
    /// </summary>
    /// <category>BPMN 2.0 - Types</category>
    /// <seealso cref="Choreography"/>
    /// <seealso cref="SubChoreography"/>
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public enum ChoreographyLoopType
    {
        /// <summary>
        /// No looping. 
        /// </summary>
        None,
        /// <summary>
        /// The Choreography is repeated until a defined condition evaluates to false. 
        /// </summary>
        Standard,
        /// <summary>
        /// Multiple instances are executed in sequential order. 
        /// </summary>
        MultiInstanceSequential,
        /// <summary>
        /// Multiple instances are executed in parallel order. 
        /// </summary>
        MultiInstanceParallel
    }
}
