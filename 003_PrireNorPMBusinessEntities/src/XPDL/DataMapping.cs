/*
 * Maps an actual expression to a formal parameter name in a given direction, with an optional test
 * value and unknown content kept.
 */
using System.Xml.Serialization;
using ExpressionType = PrireNor.PM.BusinessEntities.XPDL22.ExpressionType;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    [XmlRoot(IsNullable = false)]
    public class DataMapping
    {
        public ExpressionType Actual;

        [XmlAnyElement]
        public System.Xml.XmlElement[] Any;

        [XmlAttribute]
        public string Formal;

        /// <summary>
        /// The Direction attribute is left out when it equals IN.
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DefaultValue(DataMappingDirection.IN)]
        public DataMappingDirection Direction;

        public ExpressionType TestValue;

        [XmlAnyAttribute]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
