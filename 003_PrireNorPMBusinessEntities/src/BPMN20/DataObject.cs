/*
 * BPMN 2.0 dataObject: a flow element for data, with an item definition, a collection flag and a
 * data state.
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
    [XmlType(TypeName = "tDataObject", Namespace = Namespaces.BPMN20)]
    [XmlRoot("dataObject", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class DataObject : FlowElement, IItemAwareElement, IElement
    {
        /// <summary>
        /// A data object starts with an empty data state, as a data store does.
        /// </summary>
        public DataObject()
        {
            DataState = new DataState();
        }

        [XmlElement("dataState")]
        public DataState DataState { get; set; }

        /// <summary>
        /// The item definition appears twice: this qualified name goes to XML, while ItemSubjectRef
        /// holds the object and is not serialized.
        /// </summary>
        [XmlAttribute(AttributeName = "itemSubjectRef")]
        public XmlQualifiedName ItemSubjectRefId { get; set; }

        [XmlIgnore]
        public ItemDefinition ItemSubjectRef { get; set; }

        /// <summary>
        /// Defaults to false, so the attribute is written only when the object is a collection.
        /// </summary>
        [XmlAttribute(AttributeName = "isCollection"), DefaultValue(false)]
        public bool IsCollection { get; set; }

        public override ElementType ElementType
        {
            get { return ElementType.DataObject; }
        }
    }
}
