using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [SerializableAttribute]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DesignerCategoryAttribute("code")]
    [XmlType(TypeName = "tLane", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRootAttribute("lane", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public class Lane : GraphicalElementBase
    {
        #region Member Variables
        private LaneSet _childLaneSet;
        #endregion

        #region Constructors and Initializations
        public Lane()
            : base()
        {
            _childLaneSet = new LaneSet();
        }
        #endregion

        #region Public Properties
        [XmlElement("partitionElement")]
        public BaseElement PartitionElement { get; set; }

        [XmlElement("flowNodeRef", DataType = "IDREF")]
        public string[] FlowNodeRef { get; set; }

        [XmlElement("childLaneSet")]
        public LaneSet ChildLaneSet
        {
            get
            {
                return this._childLaneSet;
            }
            set
            {
                this._childLaneSet = CommonUtil.EnsureNotNull(value);
            }
        }

        [XmlAttribute(AttributeName = "name")]
        public override string DisplayName { get; set; }

        [XmlAttribute(AttributeName = "partitionElementRef")]
        public System.Xml.XmlQualifiedName PartitionElementRef { get; set; }

        public override GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                GraphicalProperties properties = base.DefaultGraphicalProperties;

                properties.BorderColor = Color.FromArgb(80, 80, 80);
                properties.Size = new SizeF(600, 200);
                properties.X = 50;

                properties.Formatting.Bold = true;
                properties.Formatting.SizeFont = 10;

                return properties;
            }
        }

        public override ElementType ElementType
        {
            get
            {
                return ElementType.Lane;
            }
        }

        [Cloneable(CloneType.CopyReference)]
        [XmlIgnore]
        public Participant ParentParticipant { get; set; }
        #endregion

        #region Public Methods
        public List<GraphicalElementBase> GetElements()
        {
            List<GraphicalElementBase> result = new List<GraphicalElementBase>();

            if (ParentParticipant != null)
            {
                foreach (GraphicalElementBase element in ParentParticipant.Process.GraphicalElements)
                {
                    PointF pathPoint = new PointF(element.GraphicalProperties.Center.X, element.GraphicalProperties.Bottom);
                    if (element is IConnectingObject && ((IConnectingObject) element).Points.Count > 0)
                        pathPoint = ((IConnectingObject) element).Points[0];

                    pathPoint.X -= ParentParticipant.GraphicalProperties.X;
                    pathPoint.Y -= ParentParticipant.GraphicalProperties.Y;

                    if (GraphicalProperties.IsPointInRectangle(pathPoint))
                    {
                        result.Add(element);
                    }
                }
            }

            return result;
        }
        #endregion
    }
}
