/*
 * Models a reusable global task as a root element, serialized with its resource roles, an optional
 * ioSpecification and its name attribute. It reports a generic element type.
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
    [XmlType(TypeName = "tGlobalTask", Namespace = Namespaces.BPMN20)]
    [XmlRoot("globalTask", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class GlobalTask : RootElement
    {
        /// <summary>
        /// Each role's XML element name is chosen by its exact runtime type; for example, a
        /// HumanPerformer item is written as humanPerformer. The collection starts empty rather
        /// than null.
        /// </summary>
        [XmlElement("humanPerformer", typeof(HumanPerformer))]
        [XmlElement("performer", typeof(Performer))]
        [XmlElement("potentialOwner", typeof(PotentialOwner))]
        public Common.ElementCollection<ResourceRole> ResourceRoles { get; set; } = new Common.ElementCollection<ResourceRole>();

        [XmlElement("ioSpecification")]
        public InputOutputSpecification IoSpecification { get; set; }

        [XmlAttribute(AttributeName = "name")]
        public override string DisplayName { get; set; }

        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }
    }
}
