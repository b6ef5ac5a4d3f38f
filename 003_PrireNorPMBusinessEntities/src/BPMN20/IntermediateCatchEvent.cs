using System;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "tIntermediateCatchEvent", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRoot("intermediateCatchEvent", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public partial class IntermediateCatchEvent : CatchEvent, IBASIntermediateEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IntermediateCatchEvent"/> class.
        /// </summary>
        public IntermediateCatchEvent()
        {
        }

        /// <summary>
        /// Gets the element type.
        /// </summary>
        /// <value>The element type.</value>
        public override ElementType ElementType
        {
            get
            {
                switch (EventDefinitions.EventDefinitionType)
                {
                    case EventDefinitionType.Message:
                        return ElementType.MessageIntermediate;

                    case EventDefinitionType.Timer:
                        return ElementType.TimerIntermediate;

                    case EventDefinitionType.Conditional:
                        return ElementType.ConditionalIntermediate;

                    case EventDefinitionType.Link:
                        return ElementType.LinkIntermediate;

                    case EventDefinitionType.Signal:
                        return ElementType.SignalIntermediate;

                    case EventDefinitionType.Multiple:
                        if (IsParallelMultiple)
                        {
                            return ElementType.ParallelMultipleIntermediate;
                        }
                        return ElementType.MultipleIntermediate;

                    default:
                        return ElementType.NoneIntermediate;
                }
            }
        }

        /// <summary>
        /// Gets the type of the event.
        /// </summary>
        /// <value>The type of the event.</value>
        public override EventType EventType
        {
            get { return EventType.IntermediateCatch; }
        }

        /// <summary>
        /// Gets the default graphical properties.
        /// </summary>
        /// <value>The default graphical properties.</value>
        public override Common.GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                var graphicalProperties = base.DefaultGraphicalProperties;
                graphicalProperties.BorderColor = System.Drawing.Color.FromArgb(150, 145, 73);
                graphicalProperties.BackgroundColor = System.Drawing.Color.FromArgb(254, 250, 239);
                return graphicalProperties;
            }
        }

        /// <summary>
        /// Gets or sets the B a cost.
        /// </summary>
        /// <value>The B a cost.</value>
        [XmlIgnore]
        [Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int BACost { get; set; }

        /// <summary>
        /// Gets or sets the b a help text.
        /// </summary>
        /// <value>The b a help text.</value>
        [XmlIgnore]
        [Common.Property(false, false, "General", 250, ApplicationType.PrireNorStudioModeler)]
        public string BAHelpText { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [B a notify].
        /// </summary>
        /// <value><c>true</c> if [B a notify]; otherwise, <c>false</c>.</value>
        [XmlIgnore]
        [Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public bool BANotify { get; set; }

        /// <summary>
        /// Gets or sets the B a priority.
        /// </summary>
        /// <value>The B a priority.</value>
        [XmlIgnore]
        [Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int BAPriority { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [B a reassign].
        /// </summary>
        /// <value><c>true</c> if [B a reassign]; otherwise, <c>false</c>.</value>
        [XmlIgnore]
        [Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public bool BAReassign { get; set; }

        /// <summary>
        /// Gets or sets the B a URL help.
        /// </summary>
        /// <value>The B a URL help.</value>
        [XmlIgnore]
        [Common.Property(false, true, "General", 1000, ApplicationType.PrireNorStudioModeler)]
        public string BAUrlHelp { get; set; }
    }
}
