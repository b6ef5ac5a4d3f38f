/*
 * BPMN 2.0 choreographyTask: a choreography activity naming the message flows it carries.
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
    [XmlType(TypeName = "tChoreographyTask", Namespace = Namespaces.BPMN20)]
    [XmlRoot("choreographyTask", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class ChoreographyTask : ChoreographyActivity
    {
        /// <summary>
        /// Each array item is written as its own messageFlowRef element; the array starts null,
        /// which writes none.
        /// </summary>
        [XmlElement("messageFlowRef")]
        public XmlQualifiedName[] MessageFlowRef { get; set; }

        public override ElementType ElementType
        {
            get { return ElementType.ChoreographyTask; }
        }
    }
}
