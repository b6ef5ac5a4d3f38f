/*
 * Base for BPMN 2.0 events that throw: it adds the data inputs, their associations and the input
 * set they feed, and reports itself as a throwing event.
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
    [XmlType(TypeName = "tThrowEvent", Namespace = Namespaces.BPMN20)]
    public abstract class ThrowEvent : Event, IFlowNodeWithDataInputs
    {
        /// <summary>
        /// Each dataInput is written as its own element directly under the event, with no wrapper,
        /// and the initializer keeps the collection non-null on new instances.
        /// </summary>
        [XmlElement("dataInput")]
        public ElementCollection<DataInput> DataInputs { get; set; } = new ElementCollection<DataInput>();

        [XmlElement("dataInputAssociation")]
        public ElementCollection<DataInputAssociation> DataInputAssociations { get; set; } = new ElementCollection<DataInputAssociation>();

        [XmlElement("inputSet")]
        public InputSet InputSet { get; set; }

        [XmlIgnore]
        public override bool IsThrow
        {
            get { return true; }
        }
    }
}
