/*
 * Abstract BPMN 2.0 tDataAssociation, serving both as an XML data association and as a drawn
 * connector. Sources, target, transformation and assignments go to XML. The source and target
 * objects, ports and bend points are drawing state kept out of XML.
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
    [XmlType(TypeName = "tDataAssociation", Namespace = Namespaces.BPMN20)]
    public abstract class DataAssociation : GraphicalElementBase, IConnectingObject
    {
        /// <summary>
        /// Several sources are allowed, each written as its own sourceRef element, but there is
        /// only one target.
        /// </summary>
        [XmlElement("sourceRef", DataType = "IDREF")]
        public string[] SourceRef { get; set; }

        [XmlElement("targetRef", DataType = "IDREF")]
        public string TargetRef { get; set; }

        [XmlElement("transformation")]
        public FormalExpression Transformation { get; set; }

        [XmlElement("assignment")]
        public List<Assignment> Assignments { get; set; } = new List<Assignment>();

        [XmlIgnore]
        public GraphicalElementBase Source { get; set; }

        [XmlIgnore]
        public GraphicalElementBase Target { get; set; }

        public override ElementType ElementType
        {
            get { return ElementType.DataAssociation; }
        }

        [XmlIgnore]
        public string SourcePort { get; set; }

        [XmlIgnore]
        public string TargetPort { get; set; }

        /// <summary>
        /// Get-only and created empty, so callers edit the points in place and the list is never
        /// null.
        /// </summary>
        [XmlIgnore]
        public List<PointF> Points { get; } = new List<PointF>();

        [XmlIgnore]
        public ConnectingObjectType ConnectingObjectType
        {
            get { return ConnectingObjectType.DataAssociation; }
        }
    }
}
