/*
 * Models a resource role. Items keeps the resource reference or assignment expression and the
 * parameter bindings, choosing each XML element name from the item's runtime type, and the name
 * attribute holds the label. Performer and PotentialOwner items in role collections are held as
 * this type.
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
    [XmlType(TypeName = "tResourceRole", Namespace = Namespaces.BPMN20)]
    [XmlRoot("resourceRole", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class ResourceRole : BaseElement
    {
        /// <summary>
        /// The resource reference (a qualified name) or the assignment expression, and the
        /// parameter bindings, in document order.
        /// </summary>
        [XmlElement("resourceRef", typeof(XmlQualifiedName))]
        [XmlElement("resourceParameterBinding", typeof(ResourceParameterBinding))]
        [XmlElement("resourceAssignmentExpression", typeof(ResourceAssignmentExpression))]
        public object[] Items { get; set; }

        /// <summary>
        /// This is the role's label, written as the name attribute; a null value omits it.
        /// </summary>
        [XmlAttribute(AttributeName = "name")]
        public override string DisplayName { get; set; }

        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }
    }
}
