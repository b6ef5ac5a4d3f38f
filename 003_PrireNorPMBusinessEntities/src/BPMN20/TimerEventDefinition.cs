using PrireNor.PM.BusinessEntities.Common;
using System.Xml.Serialization;
using System;


namespace PrireNor.PM.BusinessEntities.BPMN20
{


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(TypeName = "tTimerEventDefinition", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRoot("timerEventDefinition", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public class TimerEventDefinition : EventDefinition
    {
        [System.Xml.Serialization.XmlElementAttribute("timeDuration", typeof(Expression))]
        [System.Xml.Serialization.XmlElementAttribute("timeCycle", typeof(Expression))]
        [System.Xml.Serialization.XmlElementAttribute("timeDate", typeof(Expression))]
        [System.Xml.Serialization.XmlChoiceIdentifier("TimerDefinitionType")]
        public Expression TimerDefinition
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public TimerDefinitionType TimerDefinitionType
        {
            get;
            set;
        }

        private int _baCost = 0;
        
        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }

        public override EventDefinitionType EventDefinitionType
        {
            get { return EventDefinitionType.Timer; }
        }

        private Nullable<int> _baDuration = 0;
        [XmlIgnore]
        [PrireNor.PM.BusinessEntities.Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int BACost
        {
            get { return _baCost; }
            set { _baCost = value; }
        }
        [XmlIgnore]
        [PrireNor.PM.BusinessEntities.Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public Nullable<int> BADuration
        {
            get { return _baDuration; }
            set { _baDuration = value; }
        }

        private object _baSchedule;
        [XmlIgnore]
        [PrireNor.PM.BusinessEntities.Common.Property(false, false, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public object BASchedule
        {
            get { return _baSchedule; }
            set { _baSchedule = value; }
        }

        public TimerEventDefinition():base()
        {
        }
    }
}
