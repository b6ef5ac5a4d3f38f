using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Drawing;
using System.ComponentModel;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [XmlRoot("messageFlow", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [DesignerCategory("code")]
    [Serializable]
    [XmlType(TypeName="tMessageFlow", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    public class MessageFlow : GraphicalElementBase, IConnectingObject {
        public MessageFlow() {
            Points = new List<PointF>();
        }

        [XmlAttribute(AttributeName = "name")]
        public override string DisplayName {
            get;
            set;
        }

        [XmlAttribute(AttributeName = "sourceRef")]
        public XmlQualifiedName SourceRef { get; set; }

        [XmlAttribute(AttributeName = "targetRef")]
        public XmlQualifiedName TargetRef { get; set; }

        [XmlAttribute(AttributeName = "messageRef")]
        public XmlQualifiedName MessageRef { get; set; }

        public override GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                return new GraphicalProperties {
                    BorderColor = Color.Black,
                    BackgroundColor = Color.White,
                    Location = new PointF(0, 0),
                    Size = new SizeF(90, 60),
                    Formatting = {
                        Alignment = StringAlignment.Near
                    }
                };
            }

        }

        public override ElementType ElementType {
            get { return ElementType.MessageFlow; }
        }

        public Message Message {
            get;
            set;
        }

        #region IConnectingObject Members

        /// <summary>
        /// Gets the type of the element.
        /// </summary>
        /// <value>The type of the element.</value>
        public ConnectingObjectType ConnectingObjectType {
            get { return ConnectingObjectType.MessageFlow; }
        }

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>The source.</value>
        [XmlIgnore]
        [Cloneable(CloneType.CopyReference)]
        public GraphicalElementBase Source {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the target.
        /// </summary>
        /// <value>The target.</value>
        [XmlIgnore]
        [Cloneable(CloneType.CopyReference)]
        public GraphicalElementBase Target {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the source port.
        /// </summary>
        /// <value>The source port.</value>
        [XmlIgnore]
        public string SourcePort {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the target port.
        /// </summary>
        /// <value>The target port.</value>
        [XmlIgnore]
        public string TargetPort {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the points.
        /// </summary>
        /// <value>The points.</value>
        [XmlIgnore]
        public List<PointF> Points {
            get;
            private set;
        }

        #endregion
    }
}
