/*
 * Maps a group object in the XPDL 2.2 namespace that carries only an Id attribute; with no Any
 * members, other attributes or children are dropped when read.
 */
using System;
using System.Xml.Serialization;
using System.Xml;

namespace PrireNor.PM.BusinessEntities.XPDL22 {
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.wfmc.org/2009/XPDL2.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Serializable()]
    public class GroupObject {
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="NMTOKEN")]
        public string Id;
    }
}
