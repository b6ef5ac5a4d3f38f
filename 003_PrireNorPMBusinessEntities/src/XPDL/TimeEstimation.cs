using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    /// <remarks/>
    [System.Xml.Serialization.XmlRootAttribute(IsNullable=false)]
    public class TimeEstimation
    {
        /// <remarks/>
        public WaitingTime WaitingTime;

        /// <remarks/>
        public WorkingTime WorkingTime;

        /// <remarks/>
        public Duration Duration;

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlRootAttribute(IsNullable=false)]
    public class WaitingTime
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;

        /// <remarks/>
        [System.Xml.Serialization.XmlText()]
        public string Value;
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlRootAttribute(IsNullable=false)]
    public class WorkingTime
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;

        /// <remarks/>
        [System.Xml.Serialization.XmlText()]
        public string Value;
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlRootAttribute(IsNullable=false)]
    public class Duration
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;

        /// <remarks/>
        [System.Xml.Serialization.XmlText()]
        public string Value;
    }
}
