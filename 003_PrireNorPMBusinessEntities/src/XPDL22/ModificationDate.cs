/*
 * Maps a ModificationDate element in the XPDL 2.2 namespace. The text content stays the raw string
 * in Value, not parsed, and extra attributes go to AnyAttr.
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
    public class ModificationDate {
        
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        
        /// <summary>
        /// Holds the element's text; null writes an empty element.
        /// </summary>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value;
    }
}
