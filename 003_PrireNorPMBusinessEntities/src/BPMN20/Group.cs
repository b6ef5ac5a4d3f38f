/*
 * Models a BPMN group artifact. Its category value reference is serialized, while the list of
 * surrounded elements is kept only in memory and is left out of clones by its NoCopy setting.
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
    [XmlType(TypeName = "tGroup", Namespace = Namespaces.BPMN20)]
    [XmlRoot("group", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class Group : Artifact
    {
        /// <summary>
        /// The list is created here because its setter is private; other code can change its
        /// contents but cannot replace it.
        /// </summary>
        public Group()
        {
            GraphicalElements = new List<GraphicalElementBase>();
        }

        /// <summary>
        /// This holds the qualified name of the category value; a null value leaves the attribute
        /// out.
        /// </summary>
        [XmlAttribute(AttributeName = "categoryValueRef")]
        public XmlQualifiedName CategoryValueRef { get; set; }

        /// <summary>
        /// The elements the group surrounds (worked out from the diagram, not stored).
        /// </summary>
        [XmlIgnore]
        [Cloneable(CloneType.NoCopy)]
        public List<GraphicalElementBase> GraphicalElements { get; private set; }

        public override ArtifactType ArtifactType
        {
            get { return ArtifactType.Group; }
        }

        public override ElementType ElementType
        {
            get { return ElementType.Group; }
        }
    }
}
