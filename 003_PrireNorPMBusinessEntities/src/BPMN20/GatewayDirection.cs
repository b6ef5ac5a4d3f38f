using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// GatewayDirection defines whether the gateway has multiple incoming or outgoing message flows.
    /// </summary>
    /// <category>BPMN 2.0 - Types</category>
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public enum GatewayDirection
    {
        /// <summary>
        /// Means that the direction is unspecified.
        /// </summary>
        Unspecified,
        /// <summary>
        /// Means that the gateway has multiple incoming Sequence Flows and one outgoing Sequence Flow.
        /// </summary>
        Converging,
        /// <summary>
        /// Means that the gateway has one incoming Sequence Flow and multiple outgoing Sequence Flows.
        /// </summary>
        Diverging,
        /// <summary>
        /// Means that the gateway has multiple incoming and Sequence Flows and multiple outgoing Sequence Flows.
        /// </summary>
        Mixed
    }
}
