/*
 * Declares the classes that XmlSerializer maps to and from XPDL process documents, with attributes
 * placing each field as an element, attribute or text content. Every class but Modifications keeps
 * an XmlAnyAttribute array, and many also keep an XmlAnyElement array. These arrays capture
 * elements and attributes that have no matching field when reading and write them back, so unknown
 * extensions survive a round trip. DefaultValue marks let the serializer leave out attributes that
 * hold their default value. Modifications lives in the XPDL22 namespace and the rest in the XPDL
 * namespace.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using PrireNor.PM.BusinessEntities.XPDL22;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    /// <summary>
    /// The getter creates the list on first read and again after it is set to null, so it never
    /// returns null and XmlSerializer can add items to it while reading. Each item is a repeated
    /// Modification element directly under the root, with no wrapper.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlRootAttribute(IsNullable = false)]
    public class Modifications
    {
        private System.Collections.Generic.List<PrireNor.PM.BusinessEntities.XPDL22.Modification> _modification;

        [System.Xml.Serialization.XmlElementAttribute("Modification")]
        public System.Collections.Generic.List<PrireNor.PM.BusinessEntities.XPDL22.Modification> Modification
        {
            get
            {
                if (_modification == null)
                {
                    _modification = new System.Collections.Generic.List<PrireNor.PM.BusinessEntities.XPDL22.Modification>();
                }
                return _modification;
            }
            set
            {
                _modification = value;
            }
        }
    }
}

namespace PrireNor.PM.BusinessEntities.XPDL
{
    [System.Xml.Serialization.XmlRootAttribute(IsNullable = false)]
    public class TaskService
    {
        public MessageType MessageIn;

        public MessageType MessageOut;

        public WebServiceOperation WebServiceOperation;

        /// <summary>
        /// XmlElement on an array flattens it, so each entry becomes its own WebServiceFaultCatch
        /// element and a null array writes nothing.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("WebServiceFaultCatch")]
        public WebServiceFaultCatch[] WebServiceFaultCatch;

        [System.Xml.Serialization.XmlAnyElementAttribute]
        public System.Xml.XmlElement[] Any;

        /// <summary>
        /// DefaultValue only governs writing: the attribute is left out while the field equals
        /// WebService. It does not assign the field, which starts at the enum's zero value until
        /// set or read.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(TaskServiceImplementation.WebService)]
        public TaskServiceImplementation Implementation;

        [System.Xml.Serialization.XmlAnyAttributeAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;
    }

    [System.Xml.Serialization.XmlRootAttribute(IsNullable = false)]
    public class StartEvent
    {
        /// <summary>
        /// The element name picks the concrete type. On read a TriggerTimer element becomes a
        /// TriggerTimer object, and on write the runtime type of Item chooses the name. Only one
        /// trigger element is held, and an object of a type not listed cannot be serialized.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("TriggerMultiple", typeof(TriggerMultiple))]
        [System.Xml.Serialization.XmlElementAttribute("TriggerConditional", typeof(TriggerConditional))]
        [System.Xml.Serialization.XmlElementAttribute("TriggerRule", typeof(TriggerRule))]
        [System.Xml.Serialization.XmlElementAttribute("TriggerTimer", typeof(TriggerTimer))]
        [System.Xml.Serialization.XmlElementAttribute("TriggerResultSignal", typeof(TriggerResultSignal))]
        [System.Xml.Serialization.XmlElementAttribute("TriggerResultMessage", typeof(TriggerResultMessage))]
        [System.Xml.Serialization.XmlElementAttribute("TriggerResultLink", typeof(TriggerResultLink))]
        public object Item;

        /// <summary>
        /// Has neither a DefaultValue nor a Specified flag, so the Trigger attribute is written
        /// every time, even at the enum's zero value.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public StartEventTrigger Trigger;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(StartEventImplementation.WebService)]
        public StartEventImplementation Implementation;

        [System.Xml.Serialization.XmlAnyAttributeAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;
    }

    [System.Xml.Serialization.XmlRootAttribute(IsNullable = false)]
    public class Route
    {
        [System.Xml.Serialization.XmlAnyElementAttribute]
        public System.Xml.XmlElement[] Any;

        /// <summary>
        /// Each DefaultValue in Route keeps its attribute out of the output while the field holds
        /// that value, e.g. GatewayType XOR or Instantiate false.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(RouteGatewayType.XOR)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public RouteGatewayType GatewayType;

        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Instantiate;

        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool MarkerVisible;

        /// <summary>
        /// An incoming condition can come as a nested ComplexIncomingCondition element or as the
        /// plain IncomingCondition attribute; both fields are kept, and a null one is not written.
        /// The outgoing pair below works the same way.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute()]
        public ExpressionType ComplexIncomingCondition;
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string IncomingCondition;
        [System.Xml.Serialization.XmlElementAttribute()]
        public ExpressionType ComplexOutgoingCondition;
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string OutgoingCondition;
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(RouteXORType.Data)]
        public RouteXORType XORType;

        [System.ComponentModel.DefaultValueAttribute(RouteExclusiveType.Data)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public RouteExclusiveType ExclusiveType;

        /// <summary>
        /// XPDL 2.2: whether the gateway joins, splits or both; Unspecified is left out.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(RouteGatewayDirection.Unspecified)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public RouteGatewayDirection GatewayDirection;

        /// <summary>
        /// XPDL 2.2: a parallel gateway that instantiates on events (parallel event-based gateway).
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool ParallelEventBased;

        [System.Xml.Serialization.XmlAnyAttributeAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;
    }

    [System.Xml.Serialization.XmlRootAttribute(IsNullable = false)]
    public class ProcessHeader
    {
        public Created Created;

        public Description Description;

        public Priority Priority;

        public Limit Limit;

        public ValidFrom ValidFrom;

        public ValidTo ValidTo;

        public TimeEstimation TimeEstimation;

        [System.Xml.Serialization.XmlAnyElementAttribute]
        public System.Xml.XmlElement[] Any;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ProcessHeaderDurationUnit DurationUnit;

        /// <summary>
        /// Follows the serializer's Specified convention: DurationUnit is written only while this
        /// is true, and reading XML that has the attribute sets it to true. XmlIgnore keeps the
        /// flag itself out of the XML.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DurationUnitSpecified;

        [System.Xml.Serialization.XmlAnyAttributeAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;
    }

    [System.Xml.Serialization.XmlRootAttribute(IsNullable = false)]
    public class ValidFrom
    {
        [System.Xml.Serialization.XmlAnyAttributeAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;

        /// <summary>
        /// XmlText maps the element's text content to Value, while the element's own attributes go
        /// to AnyAttr; ValidTo and Documentation share this shape.
        /// </summary>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value;
    }

    [System.Xml.Serialization.XmlRootAttribute(IsNullable = false)]
    public class ValidTo
    {
        [System.Xml.Serialization.XmlAnyAttributeAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value;
    }

    [System.Xml.Serialization.XmlRootAttribute(IsNullable = false)]
    public class ExternalPackage
    {
        /// <summary>
        /// Written as an ExtendedAttributes wrapper element holding one ExtendedAttribute element
        /// per entry.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable = false)]
        public ExtendedAttribute[] ExtendedAttributes;

        [System.Xml.Serialization.XmlAnyElementAttribute]
        public System.Xml.XmlElement[] Any;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string href;

        /// <summary>
        /// An XML NMTOKEN may not contain whitespace, so an Id with spaces is not a valid value
        /// here.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "NMTOKEN")]
        public string Id;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name;

        [System.Xml.Serialization.XmlAnyAttributeAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;
    }

    [System.Xml.Serialization.XmlRootAttribute(IsNullable = false)]
    public class ExternalPackages
    {
        /// <summary>
        /// Unlike ExtendedAttributes in ExternalPackage, these items sit directly under
        /// ExternalPackages with no extra wrapper element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ExternalPackage")]
        public ExternalPackage[] ExternalPackage;

        [System.Xml.Serialization.XmlAnyElementAttribute]
        public System.Xml.XmlElement[] Any;

        [System.Xml.Serialization.XmlAnyAttributeAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;
    }

    [System.Xml.Serialization.XmlRootAttribute(IsNullable = false)]
    public class Documentation
    {
        [System.Xml.Serialization.XmlAnyAttributeAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value;
    }

    [System.Xml.Serialization.XmlRootAttribute(IsNullable = false)]
    public class ConformanceClass
    {
        [System.Xml.Serialization.XmlAnyElementAttribute]
        public System.Xml.XmlElement[] Any;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ConformanceClassBPMNModelPortabilityConformance.NONE)]
        public ConformanceClassBPMNModelPortabilityConformance BPMNModelPortabilityConformance;

        [System.Xml.Serialization.XmlAnyAttributeAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;

        /// <summary>
        /// The initializer matches the DefaultValue, so a new instance, or one read from XML
        /// without the attribute, holds NON_BLOCKED, and that value is left out on write.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ConformanceClassGraphConformance.NON_BLOCKED)]
        public ConformanceClassGraphConformance GraphConformance = ConformanceClassGraphConformance.NON_BLOCKED;
    }

    [System.Xml.Serialization.XmlRootAttribute(IsNullable = false)]
    public class BasicType
    {
        /// <summary>
        /// Length, Precision and Scale are child elements, each left out while null; Type is an
        /// attribute with no default, so it is always written.
        /// </summary>
        public Length Length;

        public Precision Precision;

        public Scale Scale;

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public BasicTypeType Type;

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }

    [System.Xml.Serialization.XmlRootAttribute(IsNullable = false)]
    public class Precision
    {
        [System.Xml.Serialization.XmlAnyAttributeAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;

        /// <summary>
        /// The text content is read as a 16-bit integer, so non-numeric text or values outside
        /// -32768..32767 make deserialization fail; Scale follows the same rule.
        /// </summary>
        [System.Xml.Serialization.XmlTextAttribute()]
        public short Value;
    }

    [System.Xml.Serialization.XmlRootAttribute(IsNullable = false)]
    public class Scale
    {
        [System.Xml.Serialization.XmlAnyAttributeAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;

        [System.Xml.Serialization.XmlTextAttribute()]
        public short Value;
    }

    /// <summary>
    /// Carries no XmlRoot attribute, unlike the classes above; JndiName, HomeClass and Method are
    /// child elements named after the fields, each holding its value as text plus any extra
    /// attributes.
    /// </summary>
    public class ApplicationTypeEjb
    {
        public ApplicationTypeEjbJndiName JndiName;

        public ApplicationTypeEjbHomeClass HomeClass;

        public ApplicationTypeEjbMethod Method;

        [System.Xml.Serialization.XmlAnyElementAttribute]
        public System.Xml.XmlElement[] Any;

        [System.Xml.Serialization.XmlAnyAttributeAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;
    }

    public class ApplicationTypeEjbJndiName
    {
        [System.Xml.Serialization.XmlAnyAttributeAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value;
    }

    public class ApplicationTypeEjbHomeClass
    {
        [System.Xml.Serialization.XmlAnyAttributeAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value;
    }

    public class ApplicationTypeEjbMethod
    {
        [System.Xml.Serialization.XmlAnyAttributeAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value;
    }
}
