/*
 * Maps an Input element in the XPDL 2.2 namespace that refers to an artifact through its
 * ArtifactId attribute. Any child elements and extra attributes are kept in Any and AnyAttr, so
 * they round-trip unchanged.
 */
using System;
using System.Xml.Serialization;
using System.Xml;

namespace PrireNor.PM.BusinessEntities.XPDL22 {
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.wfmc.org/2009/XPDL2.2")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.wfmc.org/2009/XPDL2.2", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Serializable()]
    public class Input {
        
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;
        
        /// <summary>
        /// An NMTOKEN attribute that is left out of the output when null.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="NMTOKEN")]
        public string ArtifactId;
        
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
