using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.ComponentModel;
using PrireNor.PM.BusinessEntities.Common;
using System.Diagnostics;
using IntermediateEventImplementation = PrireNor.PM.BusinessEntities.XPDL.IntermediateEventImplementation;
using IntermediateEventTrigger = PrireNor.PM.BusinessEntities.XPDL.IntermediateEventTrigger;
using TriggerIntermediateMultiple = PrireNor.PM.BusinessEntities.XPDL.TriggerIntermediateMultiple;
using TriggerResultLink = PrireNor.PM.BusinessEntities.XPDL.TriggerResultLink;
using TriggerResultMessage = PrireNor.PM.BusinessEntities.XPDL.TriggerResultMessage;
using TriggerResultSignal = PrireNor.PM.BusinessEntities.XPDL.TriggerResultSignal;
using TriggerTimer = PrireNor.PM.BusinessEntities.XPDL.TriggerTimer;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    [SerializableAttribute]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [XmlType(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRootAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class IntermediateEvent
    {
        #region Public Properties
        /// <remarks/>
        [XmlElementAttribute("ResultError", typeof(ResultError))]
        [XmlElementAttribute("TriggerConditional", typeof(TriggerConditional))]
        [XmlElementAttribute("TriggerEscalation", typeof(TriggerEscalation))]
        [XmlElementAttribute("TriggerIntermediateMultiple", typeof(TriggerIntermediateMultiple))]
        [XmlElementAttribute("TriggerResultCancel", typeof(object))]
        [XmlElementAttribute("TriggerResultCompensation", typeof(TriggerResultCompensation))]
        [XmlElementAttribute("TriggerResultLink", typeof(TriggerResultLink))]
        [XmlElementAttribute("TriggerResultMessage", typeof(TriggerResultMessage))]
        [XmlElementAttribute("TriggerResultSignal", typeof(TriggerResultSignal))]
        [XmlElementAttribute("TriggerTimer", typeof(TriggerTimer))]
        public object Item;

        /// <remarks/>
        [XmlAttributeAttribute()]
        public IntermediateEventTrigger Trigger;

        [DefaultValueAttribute(IntermediateEventImplementation.WebService)]
        [XmlAttributeAttribute()]
        public IntermediateEventImplementation Implementation;

        /// <remarks/>
        [DefaultValueAttribute(true)]
        [XmlAttributeAttribute()]
        public bool Interrupting = true;

        /// <remarks/>
        [XmlAttributeAttribute(DataType = "NMTOKEN")]
        public string Target;

        /// <remarks/>
        [XmlAttributeAttribute()]
        public bool IsAttached;

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool IsAttachedSpecified;

        /// <remarks/>
        [XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
        #endregion
    }
}
