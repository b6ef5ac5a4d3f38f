/*
 * Models a start event. It is interrupting unless told otherwise, and its element type is derived
 * from the kind of event definitions it holds and, for a multiple trigger, from whether that
 * trigger is parallel.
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
    [XmlType(TypeName = "tStartEvent", Namespace = Namespaces.BPMN20)]
    [XmlRoot("startEvent", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class StartEvent : CatchEvent
    {
        public StartEvent()
        {
            // This matches DefaultValue(true). Without it, a new event would hold false and be
            // written with isInterrupting="false". An event read from XML without the attribute
            // keeps true.
            this.IsInterrupting = true;
        }

        [XmlAttribute(AttributeName = "isInterrupting"), DefaultValue(true)]
        public bool IsInterrupting { get; set; }

        public override EventType EventType
        {
            get { return EventType.Start; }
        }

        public override ElementType ElementType
        {
            get
            {
                // The combined definition type maps to a start kind; for example, Timer gives
                // TimerStart. Multiple splits on IsParallelMultiple into ParallelMultipleStart or
                // MultipleStart, and any other value falls back to NoneStart.
                switch (this.EventDefinitions.EventDefinitionType)
                {
                    case EventDefinitionType.Message:
                        return ElementType.MessageStart;
                    case EventDefinitionType.Timer:
                        return ElementType.TimerStart;
                    case EventDefinitionType.Escalation:
                        return ElementType.EscalationStart;
                    case EventDefinitionType.Conditional:
                        return ElementType.ConditionalStart;
                    case EventDefinitionType.Error:
                        return ElementType.ErrorStart;
                    case EventDefinitionType.Compensation:
                        return ElementType.CompensationStart;
                    case EventDefinitionType.Signal:
                        return ElementType.SignalStart;
                    case EventDefinitionType.Multiple:
                        return this.IsParallelMultiple ? ElementType.ParallelMultipleStart : ElementType.MultipleStart;
                    default:
                        return ElementType.NoneStart;
                }
            }
        }
    }
}
