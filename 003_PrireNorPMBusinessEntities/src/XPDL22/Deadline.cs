/*
 * Maps an XPDL 2.2 Deadline element: a duration expression, an exception name and an optional
 * Execution attribute. Unknown elements and attributes are kept so they survive a read and write.
 */
using System;
using System.Xml.Serialization;
using DeadlineExecution = PrireNor.PM.BusinessEntities.XPDL.DeadlineExecution;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public partial class Deadline
    {
        public ExpressionType DeadlineDuration;

        public DeadlineExceptionName ExceptionName;

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public DeadlineExecution Execution;

        /// <summary>
        /// Execution is written only while this flag is true, and a read sets it when the attribute
        /// is present, so a value set without the flag is dropped on save.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExecutionSpecified;

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
