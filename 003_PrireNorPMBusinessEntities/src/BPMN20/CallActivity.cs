/*
 * BPMN 2.0 callActivity: an activity that calls another process. The call is stored twice.
 * CalledElement is the qualified name written to XML, while CalledElementRef is the object, which
 * is not serialized and is not kept in step with the name here.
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
    [XmlType(TypeName = "tCallActivity", Namespace = Namespaces.BPMN20)]
    [XmlRoot("callActivity", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class CallActivity : Activity, ISubProcessElement
    {
        /// <summary>
        /// Implemented explicitly, so the sub-process kind is reachable only through
        /// ISubProcessElement.
        /// </summary>
        SubProcessElementType ISubProcessElement.SubProcessType { get { return SubProcessElementType.CallActivity; } }
        [XmlAttribute(AttributeName = "calledElement")]
        public XmlQualifiedName CalledElement { get; set; }

        /// <summary>
        /// The called process (the process of another participant); CalledElement holds its reference in XML.
        /// </summary>
        [XmlIgnore]
        public Process CalledElementRef { get; set; }

        [XmlIgnore]
        public override ActivityType ActivityType
        {
            get { return ActivityType.CallActivity; }
        }

        [XmlIgnore]
        public override ElementType ElementType
        {
            get { return ElementType.CallActivity; }
        }
    }
}
