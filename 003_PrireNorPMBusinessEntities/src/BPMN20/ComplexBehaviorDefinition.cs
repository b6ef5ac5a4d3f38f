/*
 * BPMN 2.0 complexBehaviorDefinition: a formal condition plus an implicit throw event, both
 * written as child elements. Either may be null, and the serializer then omits that element. There
 * is no dedicated element type, so ElementType reports Other.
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
    [XmlType(TypeName = "tComplexBehaviorDefinition", Namespace = Namespaces.BPMN20)]
    [XmlRoot("complexBehaviorDefinition", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class ComplexBehaviorDefinition : BaseElement
    {
        [XmlElement("condition")]
        public FormalExpression Condition { get; set; }

        [XmlElement("event")]
        public ImplicitThrowEvent Event { get; set; }

        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }
    }
}
