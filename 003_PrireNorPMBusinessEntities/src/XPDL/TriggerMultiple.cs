/*
 * Describes a trigger made of several kinds at once, with one optional field per kind; the using
 * aliases make TriggerRule and TriggerConditional refer to the XPDL22 types. Fields left null are
 * omitted when written.
 */
using System.Xml;
using System.Xml.Serialization;
using TriggerRule = PrireNor.PM.BusinessEntities.XPDL22.TriggerRule;
using TriggerConditional = PrireNor.PM.BusinessEntities.XPDL22.TriggerConditional;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    [XmlRoot(IsNullable = false)]
    public class TriggerMultiple
    {
        /// <remarks/>
        public TriggerResultMessage TriggerResultMessage;

        /// <remarks/>
        public TriggerTimer TriggerTimer;

        /// <remarks/>
        public TriggerConditional TriggerConditional;

        /// <remarks/>
        public TriggerResultSignal TriggerResultSignal;

        /// <remarks/>
        [XmlAnyElement]
        public XmlElement[] Any;

        /// <remarks/>
        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr;

        /// <remarks/>
        public TriggerRule TriggerRule;

        /// <remarks/>
        public TriggerResultLink TriggerResultLink;

        /// <summary>
        /// Escalation, compensation and error results also use XPDL22 types.
        /// </summary>
        public XPDL22.TriggerEscalation TriggerEscalation;

        public XPDL22.TriggerResultCompensation TriggerResultCompensation;

        public XPDL22.ResultError ResultError;
    }
}
