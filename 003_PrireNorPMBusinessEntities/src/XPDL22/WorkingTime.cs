/*
 * Maps an XPDL 2.2 WorkingTime element in the XPDL 2.2 namespace as plain text in Value. Any
 * attributes are kept in AnyAttr so that they are written back out.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRootAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class WorkingTime
    {
        [XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;

        [XmlTextAttribute()]
        public string Value;
    }
}
