using PrireNor.PM.BusinessEntities.Common;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;
using System.ComponentModel;
using PrireNor.PM.BusinessEntities.Util;
using System.Drawing;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [XmlType(TypeName = "tIntermediateThrowEvent", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRootAttribute("intermediateThrowEvent", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public class IntermediateThrowEvent : ThrowEvent, IBASIntermediateEvent
    {
        public override ElementType ElementType
        {
            get
            {
                switch (EventDefinitions.EventDefinitionType)
                {
                    case EventDefinitionType.None:
                        return ElementType.NoneIntermediate;

                    case EventDefinitionType.Message:
                        return ElementType.MessageIntermediate;

                    case EventDefinitionType.Escalation:
                        return ElementType.EscalationIntermediate;

                    case EventDefinitionType.Link:
                        return ElementType.LinkIntermediate;

                    case EventDefinitionType.Compensation:
                        return ElementType.CompensationIntermediate;

                    case EventDefinitionType.Signal:
                        return ElementType.SignalIntermediate;

                    case EventDefinitionType.Multiple:
                        return ElementType.MultipleIntermediate;

                    default:
                        throw new ApplicationException("Not supported event definition for an intermediate throw event.");
                }
            }
        }

        public override EventType EventType
        {
            get
            {
                return EventType.IntermediateThrow;
            }
        }

        public override GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                GraphicalProperties properties = base.DefaultGraphicalProperties;
                properties.BorderColor = Color.FromArgb(150, 145, 73);
                properties.BackgroundColor = Color.FromArgb(254, 250, 239);
                return properties;
            }
        }

        #region Extended Atributes
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        [XmlIgnore()]
        public int BACost { get; set; }
        
        [Property(false, false, "General", 250, ApplicationType.PrireNorStudioModeler)]
        [XmlIgnore()]
        public string BAHelpText { get; set; }
        
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        [XmlIgnore()]
        public bool BANotify { get; set; }
        
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        [XmlIgnore()]
        public int BAPriority { get; set; }
        
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        [XmlIgnore()]
        public bool BAReassign { get; set; }
        
        [Property(false, true, "General", 1000, ApplicationType.PrireNorStudioModeler)]
        [XmlIgnore()]
        public string BAUrlHelp { get; set; }
        #endregion

    }
}
