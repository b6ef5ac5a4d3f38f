/*
 * Models a sequence flow. In XML it links two flow nodes only by their id strings in sourceRef and
 * targetRef, with an optional condition. The in-memory Source and Target objects, ports, bend
 * points and condition type are kept outside serialization. The flow is both a flow element and a
 * connecting object of kind SequenceFlow.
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
    [XmlType(TypeName = "tSequenceFlow", Namespace = Namespaces.BPMN20)]
    [XmlRoot("sequenceFlow", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class SequenceFlow : FlowElement, IConnectingObject
    {
        [XmlElement("conditionExpression")]
        public Expression ConditionExpression { get; set; }

        /// <summary>
        /// With the IDREF data type, the value must be the XML id of another element; the matching
        /// Source object is not set from it here.
        /// </summary>
        [XmlAttribute(AttributeName = "sourceRef", DataType = "IDREF")]
        public string SourceRef { get; set; }

        [XmlAttribute(AttributeName = "targetRef", DataType = "IDREF")]
        public string TargetRef { get; set; }

        [XmlAttribute(AttributeName = "isImmediate")]
        public bool IsImmediate { get; set; }

        /// <summary>
        /// XmlSerializer writes isImmediate only while this is true and sets this flag when the
        /// attribute is read.
        /// </summary>
        [XmlIgnore]
        public bool IsImmediateSpecified { get; set; }

        // The ends are references, as a message flow's and an association's: a clone does not clone them
        // (else cloning a gateway never ends: its default flow's clone clones the gateway, which clones the flow...).
        [XmlIgnore]
        [Cloneable(CloneType.CopyReference)]
        public GraphicalElementBase Source { get; set; }

        /// <summary>
        /// This is copied by reference for the same reason as Source.
        /// </summary>
        [XmlIgnore]
        [Cloneable(CloneType.CopyReference)]
        public GraphicalElementBase Target { get; set; }

        [XmlIgnore]
        public ConditionType ConditionType { get; set; }

        public override ElementType ElementType
        {
            get { return ElementType.SequenceFlow; }
        }

        [XmlIgnore]
        public string SourcePort { get; set; }

        [XmlIgnore]
        public string TargetPort { get; set; }

        /// <summary>
        /// The list is get-only and created empty, so it is edited in place and never null.
        /// </summary>
        [XmlIgnore]
        public List<PointF> Points { get; } = new List<PointF>();

        [XmlIgnore]
        public ConnectingObjectType ConnectingObjectType
        {
            get { return ConnectingObjectType.SequenceFlow; }
        }
    }
}
