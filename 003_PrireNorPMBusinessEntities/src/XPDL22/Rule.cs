/*
 * An XPDL 2.2 rule named by Id and Name, whose logic is an Expression child element; unknown
 * elements and attributes are kept in Any and AnyAttr.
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
    public class Rule
    {
        public ExpressionType Expression;

        [XmlAnyElement]
        public System.Xml.XmlElement[] Any;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string Id;

        [XmlAttribute]
        public string Name;

        [XmlAnyAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
