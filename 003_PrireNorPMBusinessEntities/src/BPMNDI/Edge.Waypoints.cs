using System.Xml.Serialization;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.BPMNDI
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.omg.org/spec/DD/20100524/DI")]
    [XmlInclude(typeof(LabeledEdge))]
    [XmlInclude(typeof(BPMNEdge))]
    [XmlRoot(Namespace = "http://www.omg.org/spec/DD/20100524/DI", IsNullable = false)]
    public abstract partial class Edge : DiagramElement
    {
        private List<Point> _waypointField = null;

        /// <summary>
        /// Gets or sets the waypoint.
        /// </summary>
        /// <value>The waypoint.</value>
        [XmlElement("waypoint")]
        public List<Point> Waypoint
        {
            get { return _waypointField; }
            set { _waypointField = value; }
        }
    }
}
