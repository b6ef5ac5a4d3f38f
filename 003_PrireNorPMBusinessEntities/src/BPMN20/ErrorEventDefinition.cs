/*
 * Describes an error event definition for XML. The errorRef attribute carries the error's
 * qualified name, while the resolved Error object is held beside it but never written. The
 * definition reports itself as an Error type with a generic element type.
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
    [XmlType(TypeName = "tErrorEventDefinition", Namespace = Namespaces.BPMN20)]
    [XmlRoot("errorEventDefinition", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class ErrorEventDefinition : EventDefinition
    {
        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }

        [XmlAttribute(AttributeName = "errorRef")]
        public XmlQualifiedName ErrorRef { get; set; }

        [XmlIgnore]
        public Error Error { get; set; }

        public override EventDefinitionType EventDefinitionType
        {
            get { return EventDefinitionType.Error; }
        }
    }
}
