/*
 * Country key element in the XPDL 2.2 namespace; its text content is the value.
 */
using System.Xml.Serialization;
using System;
using System.Diagnostics;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [Serializable]
    [DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    public class Countrykey
    {
        /// <summary>
        /// Any attributes on the element land here unparsed, so writing it back restores them.
        /// </summary>
        [XmlAnyAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;

        [XmlText]
        public string Value;
    }
}
