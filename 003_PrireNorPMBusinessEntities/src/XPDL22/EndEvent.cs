/*
 * Maps an XPDL 2.2 end event. Item holds the result's detail element, and ItemElementName tells
 * XmlSerializer which element name Item stands for. The Result and Implementation attributes are
 * left out of the XML when they equal their DefaultValue. The choice enum ties each element name
 * to one enum value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using EndEventResult = PrireNor.PM.BusinessEntities.XPDL.EndEventResult;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [Serializable()]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRoot(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class EndEvent
    {
        /// <summary>
        /// The result's detail element; ItemElementName says which one it is (Cancel and
        /// ResultNone, the terminate result, carry no detail).
        /// </summary>
        [XmlElement("TriggerResultMessage", typeof(PrireNor.PM.BusinessEntities.XPDL.TriggerResultMessage))]
        [XmlElement("ResultError", typeof(ResultError))]
        [XmlElement("TriggerResultCompensation", typeof(TriggerResultCompensation))]
        [XmlElement("TriggerResultSignal", typeof(PrireNor.PM.BusinessEntities.XPDL.TriggerResultSignal))]
        [XmlElement("TriggerEscalation", typeof(TriggerEscalation))]
        [XmlElement("ResultMultiple", typeof(ResultMultiple))]
        [XmlElement("TriggerResultCancel", typeof(object))]
        [XmlElement("ResultNone", typeof(object))]
        [XmlChoiceIdentifier("ItemElementName")]
        public object Item;

        /// <summary>
        /// On write, the serializer picks Item's element name from this value, and the value must
        /// agree with Item's runtime type. For example, to write a ResultError element, set Item to
        /// a ResultError and this field to ItemChoiceType1.Error. The field's default is Message,
        /// so set it whenever Item is set.
        /// </summary>
        [XmlIgnore()]
        public ItemChoiceType1 ItemElementName;

        [XmlAttribute("Result")]
        [DefaultValue(EndEventResult.None)]
        public EndEventResult Result;

        /// <summary>
        /// The initializer and the DefaultValue agree, so WebService is not written, and a missing
        /// attribute reads back as WebService.
        /// </summary>
        [XmlAttribute("Implementation")]
        [DefaultValue(PrireNor.PM.BusinessEntities.XPDL.EndEventImplementation.WebService)]
        public PrireNor.PM.BusinessEntities.XPDL.EndEventImplementation Implementation = PrireNor.PM.BusinessEntities.XPDL.EndEventImplementation.WebService;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }

    /// <summary>
    /// Names the element that holds an end event's result detail (EndEvent.Item).
    /// </summary>
    [XmlType(IncludeInSchema = false)]
    public enum ItemChoiceType1
    {
        [XmlEnum("TriggerResultMessage")]
        Message,
        [XmlEnum("ResultError")]
        Error,
        [XmlEnum("TriggerResultCompensation")]
        Compensation,
        [XmlEnum("TriggerResultSignal")]
        Signal,
        [XmlEnum("TriggerEscalation")]
        Escalation,
        [XmlEnum("ResultMultiple")]
        Multiple,
        [XmlEnum("TriggerResultCancel")]
        Cancel,
        /// <summary>
        /// ResultNone has no XmlEnum, so its member name is used as the element name as it stands.
        /// </summary>
        ResultNone
    }

    /// <summary>
    /// XPDL 2.2 Route/@GatewayDirection.
    /// </summary>
    public enum RouteGatewayDirection
    {
        /// <summary>
        /// Unspecified comes first, so it is the value of an unset field.
        /// </summary>
        Unspecified,
        Converging,
        Diverging,
        Mixed
    }
}
