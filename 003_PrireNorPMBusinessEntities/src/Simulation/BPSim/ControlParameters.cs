using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{
    /// <summary>
    /// BPSim control parameters: how often a start event triggers and with which probability or
    /// condition a flow is taken.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.bpsim.org/schemas/1.0")]
    public class ControlParameters
    {
        [Cloneable]
        [XmlElement("InterTriggerTimer")]
        public Parameter InterTriggerTimer { get; set; }

        [Cloneable]
        [XmlElement("TriggerCount")]
        public Parameter TriggerCount { get; set; }

        [Cloneable]
        [XmlElement("Probability")]
        public Parameter Probability { get; set; }

        [Cloneable]
        [XmlElement("Condition")]
        public Parameter Condition { get; set; }
    }

    /// <summary>
    /// BPSim resource parameters of an element.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.bpsim.org/schemas/1.0")]
    public class ResourceParameters
    {
        public ResourceParameters()
        {
            this.Role = new List<Parameter>();
        }

        [Cloneable]
        [XmlElement("Selection")]
        public Parameter Selection { get; set; }

        [Cloneable]
        [XmlElement("Availability")]
        public Parameter Availability { get; set; }

        [Cloneable]
        [XmlElement("Quantity")]
        public Parameter Quantity { get; set; }

        [Cloneable(CloneType.CollectionCloneItems)]
        [XmlElement("Role")]
        public List<Parameter> Role { get; set; }
    }

    /// <summary>
    /// BPSim priority parameters of an element.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.bpsim.org/schemas/1.0")]
    public class PriorityParameters
    {
        [Cloneable]
        [XmlElement("Interruptible")]
        public Parameter Interruptible { get; set; }

        [Cloneable]
        [XmlElement("Priority")]
        public Parameter Priority { get; set; }
    }

    /// <summary>
    /// A named BPSim property of an element instance.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.bpsim.org/schemas/1.0")]
    public class InstanceParameters : Parameter
    {
        [XmlAttribute("name")]
        public string Name { get; set; }
    }
}
