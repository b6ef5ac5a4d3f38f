/*
 * XPDL split with a type, an exclusive type, the transitions it refers to, an outgoing condition
 * and unknown content.
 */
using System.Xml.Serialization;
using TransitionRefs = PrireNor.PM.BusinessEntities.XPDL22.TransitionRefs;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    [XmlRoot(IsNullable = false)]
    public class Split
    {
        public TransitionRefs TransitionRefs;

        [XmlAnyElement]
        public System.Xml.XmlElement[] Any;

        [XmlAttribute]
        public SplitType Type;

        [XmlAttribute]
        [System.ComponentModel.DefaultValue(SplitExclusiveType.Data)]
        public SplitExclusiveType ExclusiveType;

        /// <summary>
        /// Without this set, Type is not written at all, while ExclusiveType is omitted only when
        /// it equals Data.
        /// </summary>
        [XmlIgnore]
        public bool TypeSpecified;

        [XmlAttribute]
        public string OutgoingCondition;

        [XmlAnyAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;

    }
}
