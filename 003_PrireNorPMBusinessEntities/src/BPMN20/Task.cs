/*
 * Maps the BPMN 2.0 task element, read and written as "task" of XML type "tTask", onto Activity,
 * and reports fixed classification values that are kept out of the XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [Serializable()]
    [XmlType(TypeName = "tTask", Namespace = Namespaces.BPMN20)]
    [XmlRoot("task", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class Task : Activity
    {
        [XmlIgnore]
        public override ActivityType ActivityType
        {
            get { return ActivityType.Task; }
        }

        /// <summary>
        /// Virtual, so a derived class can report its own task type; this class reports Abstract.
        /// </summary>
        [XmlIgnore]
        public virtual TaskType TaskType
        {
            get { return TaskType.Abstract; }
        }

        [XmlIgnore]
        public override ElementType ElementType
        {
            get { return ElementType.AbstractTask; }
        }
    }
}
