using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Ordering specifies the execution order of AdHoc activities.
    /// </summary>
    /// <category>BPMN 2.0 - Types</category>
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public enum AdHocOrdering
    {
        /// <summary>
        /// Indicates that the activities form could be started in any order, and may be executed in
        /// parallel.
        /// </summary>
        Parallel,
        /// <summary>
        /// Indicates that the activities will be started (and may be executed) in the 
        /// sequence specified by the performer. 
        /// </summary>
        Sequential,
    }
}
