/*
 * BPMN 2.0 dataOutput: a graphical element describing a data output with its item definition, data
 * state and collection flag.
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
    [XmlType(TypeName = "tDataOutput", Namespace = Namespaces.BPMN20)]
    [XmlRoot("dataOutput", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class DataOutput : GraphicalElementBase, IItemAwareElement, IElement
    {
        /// <summary>
        /// This override is what puts the display name, and through BaseElement.Name the name too,
        /// into XML as the name attribute.
        /// </summary>
        [XmlAttribute(AttributeName = "name")]
        public override string DisplayName { get; set; }

        [XmlElement("dataState")]
        public DataState DataState { get; set; }

        [XmlAttribute(AttributeName = "isCollection"), DefaultValue(false)]
        public bool IsCollection { get; set; }

        /// <summary>
        /// Serialized counterpart of ItemSubjectRef, which holds the resolved object outside XML.
        /// </summary>
        [XmlAttribute("itemSubjectRef")]
        public XmlQualifiedName ItemSubjectRefId { get; set; }

        [XmlIgnore]
        public ItemDefinition ItemSubjectRef { get; set; }

        public override ElementType ElementType
        {
            get { return ElementType.DataOutput; }
        }
    }
}
