/*
 * Describes one XPDL 2.2 artifact, such as a group, data object or text annotation. It has
 * optional child elements for each kind, plus its graphics and documentation. The artifact's kind,
 * Id, name and placement are held in attributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    using Documentation = PrireNor.PM.BusinessEntities.XPDL.Documentation;
    [Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class Artifact
    {
        [XmlElement("Object")]
        public Object Object;

        [XmlElement("Group")]
        public Group Group;

        [XmlElement("DataObject")]
        public DataObject DataObject;

        [XmlElement("NodeGraphicsInfos")]
        public NodeGraphicsInfos NodeGraphicsInfos;

        [XmlElement("Documentation")]
        public Documentation Documentation;

        [XmlAttribute("Id")]
        public string Id;

        /// <summary>
        /// This field has no Specified flag and no DefaultValue, so the ArtifactType attribute is
        /// always written, even when the field is at its default value.
        /// </summary>
        [XmlAttribute("ArtifactType")]
        public ArtifactArtifactType ArtifactType;

        [XmlAttribute("TextAnnotation")]
        public string TextAnnotation;

        [XmlAttribute("Name")]
        public string Name;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;

        [XmlAttribute("ActivitySetId")]
        public string ActivitySetId;

        [XmlAttribute("GroupName")]
        public string GroupName;

        [XmlAttribute("CustomArtifactTypeId")]
        public string CustomArtifactTypeId;

        /// <summary>
        /// This extra artifact-type attribute is written only while the flag at 381 is true.
        /// Reading sets that flag only when the attribute is present.
        /// </summary>
        [XmlAttribute("PrireNorArtifactType")]
        public PrireNor.PM.BusinessEntities.XPDL.PrireNorArtifactType PrireNorArtifactType;

        [XmlIgnore()]
        public bool PrireNorArtifactTypeSpecified;
    }
}
