/*
 * A BPSim constant parameter that carries a boolean value attribute and reports its value type as
 * Boolean.
 */
using System;
using System.Xml.Serialization;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.bpsim.org/schemas/1.0")]
    [System.Xml.Serialization.XmlRootAttribute("BooleanParameter", Namespace = "http://www.bpsim.org/schemas/1.0", IsNullable = false)]
    public class BooleanParameter : ConstantParameter
    {
        [System.Xml.Serialization.XmlAttributeAttribute("value")]
        public bool Value
        {
            get;
            set;
        }

        /// <summary>
        /// Follows XmlSerializer's Specified pattern: unless this is true, the value attribute is
        /// not written. On read it becomes true when the attribute is present, which separates an
        /// explicit false from an absent value.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ValueSpecified
        {
            get;
            set;
        }

        public override ParameterValueType ParameterValueType
        {
            get { return ParameterValueType.Boolean; }
        }
    }
}
