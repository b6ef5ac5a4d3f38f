/*
 * Refers to a formal parameter by its Id, which is written as an attribute typed NMTOKEN.
 */
using System.Xml.Serialization;
using System;
using System.Diagnostics;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [Serializable]
    [DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    public class DataInputOutputFormalParameterRef
    {
        [XmlAttribute(DataType = "NMTOKEN")]
        public string Id;
    }
}
