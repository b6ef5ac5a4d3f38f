/*
 * Trigger rule with a rule name and a rule body, both plain string attributes, and unknown
 * elements and attributes kept for writing back.
 */
using System;
using System.Xml.Serialization;
using System.Diagnostics;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [Serializable]
    [DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    public class TriggerRule
    {
        [XmlAnyElement]
        public System.Xml.XmlElement[] Any;

        [XmlAttribute]
        public string RuleName;

        [XmlAnyAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;

        [XmlAttribute]
        public string RuleBody;
    }
}
