using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// ProcessType defines whether or not the Process is internal to the Organization (Private) 
    /// or not (Public).
    /// </summary>
    /// <category>BPMN 2.0 - Types</category>
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public enum ProcessType
    {
        /// <summary>
        /// Default.
        /// </summary>
        None,
        /// <summary>
        /// Indicates that the Process is external to the Organization, 
        /// with only mandatory Activities, or public.
        /// </summary>
        Public,
        /// <summary>
        /// Indicates that the Process is internal to the Organization.
        /// </summary>
        Private,
        Abstract,
    }
}
