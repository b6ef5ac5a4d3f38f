using ResultError = PrireNor.PM.BusinessEntities.XPDL22.ResultError;
using TriggerRule = PrireNor.PM.BusinessEntities.XPDL22.TriggerRule;
using TriggerConditional = PrireNor.PM.BusinessEntities.XPDL22.TriggerConditional;
using TriggerResultCompensation = PrireNor.PM.BusinessEntities.XPDL22.TriggerResultCompensation;
using WebServiceOperation = PrireNor.PM.BusinessEntities.XPDL22.WebServiceOperation;
#pragma warning disable 1591

namespace PrireNor.PM.BusinessEntities.XPDL
{
    /// <remarks/>
    [System.Xml.Serialization.XmlRootAttribute(IsNullable=false)]
    public class TriggerResultMessage
    {
        /// <remarks/>
        public MessageType Message;

        /// <remarks/>
        public WebServiceOperation WebServiceOperation;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(TriggerResultMessageCatchThrow.CATCH)]
        public TriggerResultMessageCatchThrow CatchThrow;

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}

namespace PrireNor.PM.BusinessEntities.XPDL
{
    /// <remarks/>
    [System.Xml.Serialization.XmlRootAttribute(IsNullable=false)]
    public class TriggerIntermediateMultiple
    {
        /// <remarks/>
        public TriggerResultMessage TriggerResultMessage;

        /// <remarks/>
        public TriggerTimer TriggerTimer;

        /// <remarks/>
        public ResultError ResultError;

        /// <remarks/>
        public TriggerResultCompensation TriggerResultCompensation;

        /// <remarks/>
        public TriggerConditional TriggerConditional;

        /// <remarks/>
        public TriggerResultSignal TriggerResultSignal;

        /// <remarks/>
        public XPDL22.TriggerEscalation TriggerEscalation;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool IsThrow;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool IsThrowSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;

        /// <remarks/>
        public ResultCompensation ResultCompensation;

        /// <remarks/>
        public TriggerResultLink TriggerResultLink;

        /// <remarks/>
        public TriggerRule TriggerRule;
    }
}
