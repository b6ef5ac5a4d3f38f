using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [SerializableAttribute]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [XmlType(TypeName = "tEndEvent", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRootAttribute("endEvent", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public class EndEvent : ThrowEvent
    {
        public override ElementType ElementType
        {
            get
            {
                EventDefinitionType eventDefinition = this.EventDefinitions.EventDefinitionType;
                switch (eventDefinition)
                {
                    case EventDefinitionType.None:
                        return ElementType.NoneEnd;
                    case EventDefinitionType.Message:
                        return ElementType.MessageEnd;
                    case EventDefinitionType.Escalation:
                        return ElementType.EscalationEnd;
                    case EventDefinitionType.Error:
                        return ElementType.ErrorEnd;
                    case EventDefinitionType.Cancel:
                        return ElementType.CancelEnd;
                    case EventDefinitionType.Compensation:
                        return ElementType.CompensationEnd;
                    case EventDefinitionType.Signal:
                        return ElementType.SignalEnd;
                    case EventDefinitionType.Multiple:
                        return ElementType.MultipleEnd;
                    case EventDefinitionType.Terminate:
                        return ElementType.TerminateEnd;
                    default:
                        throw new ApplicationException("Not supported event definition for an end event.");
                }
            }
        }

        [XmlIgnore]
        public override EventType EventType
        {
            get
            {
                return EventType.End;
            }
        }

        public override GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                GraphicalProperties properties = base.DefaultGraphicalProperties;

                properties.BorderColor = Color.FromArgb(153, 0, 0);
                properties.BackgroundColor = Color.FromArgb(238, 170, 170);

                return properties;
            }
        }
    }
}
