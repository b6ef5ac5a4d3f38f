/*
 * Models an item definition with its structure reference, collection flag and item kind, all
 * stored as XML attributes. It reports a generic element type.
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
    [XmlType(TypeName = "tItemDefinition", Namespace = Namespaces.BPMN20)]
    [XmlRoot("itemDefinition", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class ItemDefinition : RootElement
    {
        [XmlAttribute(AttributeName = "structureRef")]
        public XmlQualifiedName StructureRef { get; set; }

        [XmlAttribute(AttributeName = "isCollection"), DefaultValue(false)]
        public bool IsCollection { get; set; }

        /// <summary>
        /// Both defaults match their DefaultValue attributes, so an Information item that is not a
        /// collection writes neither isCollection nor itemKind.
        /// </summary>
        [XmlAttribute(AttributeName = "itemKind"), DefaultValue(ItemKind.Information)]
        public ItemKind ItemKind { get; set; } = ItemKind.Information;

        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }
    }
}
