using System;
using System.Xml.Serialization;
using ExpressionType = PrireNor.PM.BusinessEntities.XPDL22.ExpressionType;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    /// <remarks/>
    [System.Xml.Serialization.XmlRootAttribute(IsNullable=false)]
    public class Condition
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Expression")]
        public ExpressionType Item;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ConditionType Type;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text;

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
