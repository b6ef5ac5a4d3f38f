/*
 * XML serialization mapping for the root of a BPMN 2.0 document. XmlSerializer uses it to read or
 * write the document's imports, typed root elements, diagrams and relationships as child elements,
 * and the document-level settings as attributes. The constructor supplies starting values that
 * hold until a caller or the serializer replaces them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.BPMNDI;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Root of a BPMN 2.0 document (tDefinitions): the root elements (data stores, resources,
    /// processes, the collaboration, signals...), their diagram interchange and relationships.
    /// </summary>
    [Serializable()]
    [XmlType(TypeName = "tDefinitions", Namespace = Namespaces.BPMN20)]
    [XmlRoot("definitions", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class Definitions
    {
        /// <summary>
        /// The four lists start empty, so callers can add items without null checks. An empty list
        /// writes no child elements.
        /// </summary>
        public Definitions()
        {
            Imports = new List<Import>();
            Elements = new List<RootElement>();
            Diagrams = new List<BPMNDiagram>();
            Relationships = new List<Relationship>();
            // These defaults are written out as attributes unless replaced, because no
            // DefaultValue attribute tells the serializer to omit them.
            ExpressionLanguage = "http://www.w3.org/1999/XPath";
            TypeLanguage = "http://www.w3.org/2001/XMLSchema";
        }

        /// <summary>
        /// XmlElement on a list, with no XmlArray wrapper, makes each item a repeated direct child,
        /// for example several &lt;import&gt; elements side by side.
        /// </summary>
        [XmlElement("import")]
        public List<Import> Imports { get; set; }

        /// <summary>
        /// Each entry pairs an element name with a concrete RootElement subtype. On write, the name
        /// is chosen from the item's runtime type; on read, the name picks the type to create. A
        /// new subtype needs its own entry here.
        /// </summary>
        [XmlElement("process", typeof(Process))]
        [XmlElement("collaboration", typeof(Collaboration))]
        [XmlElement("choreography", typeof(Choreography))]
        [XmlElement("globalConversation", typeof(GlobalConversation))]
        [XmlElement("globalChoreographyTask", typeof(GlobalChoreographyTask))]
        [XmlElement("dataStore", typeof(DataStore))]
        [XmlElement("resource", typeof(Resource))]
        [XmlElement("signal", typeof(Signal))]
        [XmlElement("message", typeof(Message))]
        [XmlElement("error", typeof(Error))]
        [XmlElement("escalation", typeof(Escalation))]
        [XmlElement("itemDefinition", typeof(ItemDefinition))]
        [XmlElement("interface", typeof(Interface))]
        [XmlElement("endPoint", typeof(EndPoint))]
        [XmlElement("correlationProperty", typeof(CorrelationProperty))]
        [XmlElement("globalTask", typeof(GlobalTask))]
        [XmlElement("globalUserTask", typeof(GlobalUserTask))]
        [XmlElement("cancelEventDefinition", typeof(CancelEventDefinition))]
        [XmlElement("compensateEventDefinition", typeof(CompensateEventDefinition))]
        [XmlElement("conditionalEventDefinition", typeof(ConditionalEventDefinition))]
        [XmlElement("errorEventDefinition", typeof(ErrorEventDefinition))]
        [XmlElement("escalationEventDefinition", typeof(EscalationEventDefinition))]
        [XmlElement("linkEventDefinition", typeof(LinkEventDefinition))]
        [XmlElement("messageEventDefinition", typeof(MessageEventDefinition))]
        [XmlElement("signalEventDefinition", typeof(SignalEventDefinition))]
        [XmlElement("terminateEventDefinition", typeof(TerminateEventDefinition))]
        [XmlElement("timerEventDefinition", typeof(TimerEventDefinition))]
        public List<RootElement> Elements { get; set; }

        /// <summary>
        /// Diagrams use the BPMNDI namespace, while every other member here uses the BPMN20
        /// namespace.
        /// </summary>
        [XmlElement("BPMNDiagram", Namespace = Namespaces.BPMNDI)]
        public List<BPMNDiagram> Diagrams { get; set; }

        [XmlElement("relationship")]
        public List<Relationship> Relationships { get; set; }

        /// <summary>
        /// Mapped as an xs:ID attribute rather than a plain string.
        /// </summary>
        [XmlAttribute(AttributeName = "id", DataType = "ID")]
        public string BpmnId { get; set; }

        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// The anyURI data type applies to this attribute and the two language attributes that
        /// follow.
        /// </summary>
        [XmlAttribute(AttributeName = "targetNamespace", DataType = "anyURI")]
        public string TargetNamespace { get; set; }

        [XmlAttribute(AttributeName = "expressionLanguage", DataType = "anyURI")]
        public string ExpressionLanguage { get; set; }

        [XmlAttribute(AttributeName = "typeLanguage", DataType = "anyURI")]
        public string TypeLanguage { get; set; }

        [XmlAttribute(AttributeName = "exporter")]
        public string Exporter { get; set; }

        [XmlAttribute(AttributeName = "exporterVersion")]
        public string ExporterVersion { get; set; }
    }
}
