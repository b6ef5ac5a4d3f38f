using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Drawing;
using PrireNor.PM.BusinessEntities.Common;
namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Represents the BPMN 2.0 Association entity
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "tAssociation", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRoot("association", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public partial class Association : Artifact, IConnectingObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Association"/> class.
        /// </summary>
        public Association()
        {
            AssociationDirection = AssociationDirection.None;
            Points = new List<PointF>();
        }

        /// <summary>
        /// Gets or sets the source ref.
        /// </summary>
        /// <value>The source ref.</value>
        [XmlAttribute(AttributeName = "sourceRef")]
        public System.Xml.XmlQualifiedName SourceRef { get; set; }

        /// <summary>
        /// Gets or sets the target ref.
        /// </summary>
        /// <value>The target ref.</value>
        [XmlAttribute(AttributeName = "targetRef")]
        public System.Xml.XmlQualifiedName TargetRef { get; set; }

        /// <summary>
        /// Gets or sets the association direction.
        /// </summary>
        /// <value>The association direction.</value>
        [DefaultValue(BPMN20.AssociationDirection.None)]
        [XmlAttribute(AttributeName = "associationDirection")]
        public AssociationDirection AssociationDirection { get; set; }

        /// <summary>
        /// Gets the default graphical properties.
        /// </summary>
        /// <value>The default graphical properties.</value>
        public override Common.GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                var graphicalProperties = new GraphicalProperties
                {
                    BorderColor = Color.Black,
                    BackgroundColor = Color.White,
                    Location = new PointF(0, 0),
                    Size = new SizeF(90, 60),
                    Formatting = { Alignment = StringAlignment.Near }
                };
                return graphicalProperties;
            }
        }

        /// <summary>
        /// Gets the type of the artifact.
        /// </summary>
        /// <value>The type of the artifact.</value>
        public override ArtifactType ArtifactType
        {
            get { return ArtifactType.Association; }
        }

        /// <summary>
        /// Gets the type of the element.
        /// </summary>
        /// <value>The type of the element.</value>
        public override ElementType ElementType
        {
            get { return ElementType.Association; }
        }

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>The source.</value>
        [XmlIgnore]
        [Cloneable(CloneType.CopyReference)]
        public GraphicalElementBase Source { get; set; }

        /// <summary>
        /// Gets or sets the target.
        /// </summary>
        /// <value>The target.</value>
        [XmlIgnore]
        [Cloneable(CloneType.CopyReference)]
        public GraphicalElementBase Target { get; set; }

        /// <summary>
        /// Gets or sets the source port.
        /// </summary>
        /// <value>The source port.</value>
        [XmlIgnore]
        public string SourcePort { get; set; }

        /// <summary>
        /// Gets or sets the target port.
        /// </summary>
        /// <value>The target port.</value>
        [XmlIgnore]
        public string TargetPort { get; set; }

        [XmlIgnore]
        public List<PointF> Points { get; private set; }

        /// <summary>
        /// Gets the type of the connecting object.
        /// </summary>
        /// <value>The type of the connecting object.</value>
        public ConnectingObjectType ConnectingObjectType
        {
            get { return ConnectingObjectType.Association; }
        }
    }
}
