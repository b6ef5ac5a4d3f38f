using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Event Based Gateway type.
    /// </summary>
    /// <category>BPMN 2.0 - Types</category>
    /// <seealso cref="EventBasedGateway"/>
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public enum EventBasedGatewayType
    {
        /// <summary>
        /// The Gateway represents an Exclusive decision.
        /// </summary>
        Exclusive,
        /// <summary>
        /// The Gateway represents a Parallel event-based decision. When
        /// used as an instantiation mechanism, this Gateway type
        /// must be identified with an instantiate value of true. 
        /// </summary>
        Parallel
    }
}
