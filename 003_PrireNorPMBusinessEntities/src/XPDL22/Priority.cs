/*
 * Maps a Priority element in the XPDL 2.2 namespace. Its text is kept as the string in Value
 * without conversion to a number, and extra attributes go to AnyAttr.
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
    public class Priority {
        
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        
        /// <summary>
        /// Holds the element's text exactly as read.
        /// </summary>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value;
    }
}
