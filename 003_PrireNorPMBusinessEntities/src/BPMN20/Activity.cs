/*
 * The abstract BPMN 2.0 tActivity, holding the XML data shared by its subclasses such as
 * CallActivity: quantities, the default flow, the I/O specification, properties, data
 * associations, resource roles and loop characteristics. Several properties are views that are
 * never serialized. StandardLoop, MultiInstanceLoop and LoopType all read and write the single
 * LoopCharacteristics value, so setting any of them changes what the others return.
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
    [XmlType(TypeName = "tActivity", Namespace = Namespaces.BPMN20)]
    public abstract class Activity : FlowNode, IFlowNodeWithDataInputs, IFlowNodeWithDataOutputs
    {
        [XmlIgnore]
        public override FlowNodeType FlowNodeType
        {
            get { return FlowNodeType.Activity; }
        }

        [XmlAttribute(AttributeName = "isForCompensation"), DefaultValue(false)]
        public bool IsForCompensation { get; set; }

        /// <summary>
        /// Starts at 1, matching DefaultValue(1), so the XML serializer omits the attribute unless
        /// the value differs from 1; CompletionQuantity works the same way.
        /// </summary>
        [XmlAttribute(AttributeName = "startQuantity"), DefaultValue(1)]
        public int StartQuantity { get; set; } = 1;

        [XmlAttribute(AttributeName = "completionQuantity"), DefaultValue(1)]
        public int CompletionQuantity { get; set; } = 1;

        /// <summary>
        /// Id of the default outgoing sequence flow as an IDREF string; no object link is kept
        /// here.
        /// </summary>
        [XmlAttribute(AttributeName = "default", DataType = "IDREF")]
        public string Default { get; set; }

        [XmlElement("ioSpecification")]
        public InputOutputSpecification IoSpecification { get; set; }

        [XmlElement("property")]
        public ElementCollection<Property> Properties { get; set; } = new ElementCollection<Property>();

        [XmlElement("dataInputAssociation")]
        public ElementCollection<DataInputAssociation> DataInputAssociations { get; set; } = new ElementCollection<DataInputAssociation>();

        [XmlElement("dataOutputAssociation")]
        public ElementCollection<DataOutputAssociation> DataOutputAssociations { get; set; } = new ElementCollection<DataOutputAssociation>();

        /// <summary>
        /// Each element name maps to one ResourceRole subtype. The serializer picks the name from
        /// an item's runtime type when writing, and the type from the name when reading.
        /// </summary>
        [XmlElement("humanPerformer", typeof(HumanPerformer))]
        [XmlElement("performer", typeof(Performer))]
        [XmlElement("potentialOwner", typeof(PotentialOwner))]
        public Common.ElementCollection<ResourceRole> ResourceRoles { get; set; } = new Common.ElementCollection<ResourceRole>();

        /// <summary>
        /// Only one of the two loop elements can be present, since both map onto this single
        /// property.
        /// </summary>
        [XmlElement("multiInstanceLoopCharacteristics", typeof(MultiInstanceLoopCharacteristics))]
        [XmlElement("standardLoopCharacteristics", typeof(StandardLoopCharacteristics))]
        public LoopCharacteristics LoopCharacteristics { get; set; }

        [XmlIgnore]
        public abstract ActivityType ActivityType { get; }

        /// <summary>
        /// The activity's state (as the XPDL activity status name).
        /// </summary>
        [XmlIgnore]
        public string State { get; set; }

        /// <summary>
        /// The loop characteristics when they are standard ones.
        /// </summary>
        [XmlIgnore]
        public StandardLoopCharacteristics StandardLoop
        {
            // Null when there is no loop or the loop is multi-instance.
            get { return this.LoopCharacteristics as StandardLoopCharacteristics; }
            // Assigning replaces any loop characteristics, including multi-instance ones;
            // assigning null clears the loop.
            set { this.LoopCharacteristics = value; }
        }

        /// <summary>
        /// The loop characteristics when they are multi-instance ones.
        /// </summary>
        [XmlIgnore]
        public MultiInstanceLoopCharacteristics MultiInstanceLoop
        {
            // Null when there is no loop or the loop is standard.
            get { return this.LoopCharacteristics as MultiInstanceLoopCharacteristics; }
            set { this.LoopCharacteristics = value; }
        }

        /// <summary>
        /// The kind of loop, read from the loop characteristics; setting another kind replaces them.
        /// </summary>
        [XmlIgnore]
        public LoopType LoopType
        {
            get
            {
                if (this.LoopCharacteristics is StandardLoopCharacteristics) return LoopType.Standard;
                if (this.LoopCharacteristics is MultiInstanceLoopCharacteristics) return LoopType.MultiInstance;
                return LoopType.None;
            }
            set
            {
                // Setting the current kind keeps the existing characteristics and their settings.
                // For example, setting Standard twice leaves the first object in place, while
                // switching from Standard to MultiInstance discards it for a new default object.
                if (value == this.LoopType) return;
                if (value == LoopType.Standard) this.LoopCharacteristics = new StandardLoopCharacteristics();
                else if (value == LoopType.MultiInstance) this.LoopCharacteristics = new MultiInstanceLoopCharacteristics();
                else this.LoopCharacteristics = null;
            }
        }
    }
}
