using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// ItemKind is used to distinguish whether the resulting object is physical or informational. This enables a business to determine whether a 
    /// resource (a "physical good") is needed when performing the activities that result in or require the information resource.
    /// </summary>
    /// <category>BPMN 2.0 - Types</category>
    /// <seealso cref="ItemDefinition"/>
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public enum ItemKind
    {
        /// <summary>
        /// A resource, either human, equipment, or otherwise that is besides an Activity or other
        /// BPMN concept.
        /// </summary>
        Information,
        /// <summary>
        /// Something that carries information, e.g. computer, telephone, means of 
        /// communication, information, property, paper, etc.
        /// </summary>
        Physical
    }
}
