/*
 * Maps an intermediate event for XmlSerializer. Its trigger or result detail is a single child
 * element chosen by the runtime type of Item, and the trigger kind, implementation, target and
 * attachment are attributes. Several detail types come from the XPDL22 namespace through aliases,
 * so both model sets meet here.
 */
using System.Xml.Serialization;
using System.Xml;
using ResultError = PrireNor.PM.BusinessEntities.XPDL22.ResultError;
using TriggerRule = PrireNor.PM.BusinessEntities.XPDL22.TriggerRule;
using TriggerConditional = PrireNor.PM.BusinessEntities.XPDL22.TriggerConditional;
using TriggerResultCompensation = PrireNor.PM.BusinessEntities.XPDL22.TriggerResultCompensation;

namespace PrireNor.PM.BusinessEntities.XPDL {
    [System.Xml.Serialization.XmlRootAttribute(IsNullable = false)]
    public class IntermediateEvent {

        /// <summary>
        /// Holds exactly one detail element. The element name is picked from Item's runtime type,
        /// and an object of a type not listed here cannot be serialized.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("TriggerRule", typeof(TriggerRule))]
        [System.Xml.Serialization.XmlElementAttribute("ResultCompensation", typeof(ResultCompensation))]
        [System.Xml.Serialization.XmlElementAttribute("TriggerIntermediateMultiple", typeof(TriggerIntermediateMultiple))]
        [System.Xml.Serialization.XmlElementAttribute("TriggerResultMessage", typeof(TriggerResultMessage))]
        [System.Xml.Serialization.XmlElementAttribute("TriggerResultCompensation", typeof(TriggerResultCompensation))]
        [System.Xml.Serialization.XmlElementAttribute("TriggerConditional", typeof(TriggerConditional))]
        [System.Xml.Serialization.XmlElementAttribute("TriggerResultSignal", typeof(TriggerResultSignal))]
        [System.Xml.Serialization.XmlElementAttribute("ResultError", typeof(ResultError))]
        [System.Xml.Serialization.XmlElementAttribute("TriggerTimer", typeof(TriggerTimer))]
        [System.Xml.Serialization.XmlElementAttribute("TriggerResultLink", typeof(TriggerResultLink))]
        public object Item;
        
        /// <summary>
        /// Always written, because it has neither a default value nor a Specified flag.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public IntermediateEventTrigger Trigger;
        
        /// <summary>
        /// Omitted when equal to WebService. The field is not initialised, so a new instance holds
        /// the enum's zero value.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(IntermediateEventImplementation.WebService)]
        public IntermediateEventImplementation Implementation;
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="NMTOKEN")]
        public string Target;
        
        /// <summary>
        /// Written only when IsAttachedSpecified is true; false with the flag set is still written.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsAttached;
        
        /// <summary>
        /// XmlSerializer sets this to true when it reads an IsAttached attribute and checks it
        /// before writing one.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsAttachedSpecified;
        
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
