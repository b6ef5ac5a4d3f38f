/*
 * BPMN 2.0 correlationPropertyBinding: ties a correlation property, named by a qualified name in
 * an attribute, to a formal expression giving the data path that supplies its value. ElementType
 * reports Other because the binding has no dedicated kind.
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
    [XmlType(TypeName = "tCorrelationPropertyBinding", Namespace = Namespaces.BPMN20)]
    [XmlRoot("correlationPropertyBinding", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class CorrelationPropertyBinding : BaseElement
    {
        [XmlElement("dataPath")]
        public FormalExpression DataPath { get; set; }

        [XmlAttribute(AttributeName = "correlationPropertyRef")]
        public XmlQualifiedName CorrelationPropertyRef { get; set; }

        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }
    }
}
