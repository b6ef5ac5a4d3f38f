using System;
using System.Xml;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20 {
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(TypeName="tBoundaryEvent", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRootAttribute("boundaryEvent", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable=false)]
    public class BoundaryEvent : CatchEvent, IBASIntermediateEvent {
        public BoundaryEvent(){
            this.IsInterrupting = true;
        }

        /// <remarks/>
        [XmlAttribute(AttributeName="cancelActivity")]
        [DefaultValue(true)]
        public bool IsInterrupting { get; set; }

        [XmlAttribute(AttributeName = "attachedToRef")]
        public XmlQualifiedName AttachedToRef { get; set; }

        [XmlIgnore]
        public Activity AttachedToRefActivity { get; set; }

        public override ElementType ElementType {
            get {
                switch (this.EventDefinitions.EventDefinitionType) {
                    case EventDefinitionType.Message:
                        return ElementType.MessageIntermediate;
                    case EventDefinitionType.Timer:
                        return ElementType.TimerIntermediate;
                    case EventDefinitionType.Escalation:
                        return ElementType.EscalationIntermediate;
                    case EventDefinitionType.Conditional:
                        return ElementType.ConditionalIntermediate;
                    case EventDefinitionType.Error:
                        return ElementType.ErrorIntermediate;
                    case EventDefinitionType.Cancel:
                        return ElementType.CancelIntermediate;
                    case EventDefinitionType.Compensation:
                        return ElementType.CompensationIntermediate;
                    case EventDefinitionType.Signal:
                        return ElementType.SignalIntermediate;
                    case EventDefinitionType.Multiple:
                         return this.IsParallelMultiple ? ElementType.ParallelMultipleIntermediate : ElementType.MultipleIntermediate;
                    default:
                        return ElementType.NoneIntermediate;
                }
            }
        }

        public override EventType EventType {
            get { return EventType.Boundary; }
        }

        [XmlIgnore]
        public override GraphicalProperties DefaultGraphicalProperties {
            get { 
                GraphicalProperties graphicalProperties = base.DefaultGraphicalProperties;
                graphicalProperties.BorderColor = System.Drawing.Color.FromArgb(150,145,73);
                graphicalProperties.BackgroundColor = System.Drawing.Color.FromArgb(254, 250, 239);
                return graphicalProperties;
            }
        }

        #region PrireNorStudioModelerProperties
        /// <remarks/>
        [XmlIgnore]
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int BACost { get; set; }

        /// <remarks/>
        [XmlIgnore]
        [Property(false, false, "General", 250, ApplicationType.PrireNorStudioModeler)]
        public string BAHelpText { get; set; }

        /// <remarks/>
        [XmlIgnore]
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public bool BANotify { get; set; }

        /// <remarks/>
        [XmlIgnore]
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int BAPriority { get; set; }

        /// <remarks/>
        [XmlIgnore]
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public bool BAReassign { get; set; }

        /// <remarks/>
        [XmlIgnore]
        [Property(false, true, "General", 1000, ApplicationType.PrireNorStudioModeler)]
        public string BAUrlHelp { get; set; }
        #endregion PrireNorStudioModelerProperties
    }
}
