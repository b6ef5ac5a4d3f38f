/*
 * Holds the minimum and maximum participant count as XML attributes and reports a generic element
 * type.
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
    [XmlType(TypeName = "tParticipantMultiplicity", Namespace = Namespaces.BPMN20)]
    [XmlRoot("participantMultiplicity", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class ParticipantMultiplicity : BaseElement
    {
        [XmlAttribute(AttributeName = "minimum"), DefaultValue(0)]
        public int Minimum { get; set; }

        /// <summary>
        /// This starts at 1 to match DefaultValue(1), so the default range is 0 to 1 and neither
        /// attribute is written for it. An absent maximum reads back as 1, not 0.
        /// </summary>
        [XmlAttribute(AttributeName = "maximum"), DefaultValue(1)]
        public int Maximum { get; set; } = 1;

        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }
    }
}
