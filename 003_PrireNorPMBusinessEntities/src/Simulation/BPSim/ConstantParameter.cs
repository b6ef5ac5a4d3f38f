/*
 * Defines BPSim constant parameter values for XML serialization: an empty ConstantParameter base
 * and two subclasses that store their value in the value attribute, one as a floating-point number
 * and one as a date-time kept as a string. Each subclass reports its kind through
 * ParameterValueType.
 */
using System;
using System.Xml.Serialization;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim {
    [XmlType(Namespace = "http://www.bpsim.org/schemas/1.0")]
    [Serializable]
    public class ConstantParameter : ParameterValue {
    }


    [XmlType(AnonymousType = true, Namespace = "http://www.bpsim.org/schemas/1.0")]
    [XmlRoot("FloatingParameter", Namespace = "http://www.bpsim.org/schemas/1.0", IsNullable = false)]
    [Serializable]
    public class FloatingParameter : ConstantParameter {
        [XmlAttribute("value")]
        public double Value { get; set; }
        
        /// <summary>
        /// TimeUnit and CurrencyUnit are not written to or read from XML.
        /// </summary>
        [XmlIgnore]
        public TimeUnit TimeUnit { get; set; }

        [XmlIgnore]
        public string CurrencyUnit { get; set; }

        [XmlIgnore]
        public bool TimeUnitSpecified { get; set; }


        /// <summary>
        /// Follows the XmlSerializer Specified pattern: while false, the value attribute is left
        /// out on write, and reading an element that has the attribute sets it to true.
        /// </summary>
        [XmlIgnore]
        public bool ValueSpecified { get; set; }

        public override ParameterValueType ParameterValueType {
            get { return ParameterValueType.Floating; }
        }
    }


    [XmlType(AnonymousType = true, Namespace = "http://www.bpsim.org/schemas/1.0")]
    [XmlRoot("DateTimeParameter", Namespace = "http://www.bpsim.org/schemas/1.0", IsNullable = false)]
    [Serializable]
    public class DateTimeParameter : ConstantParameter {
        /// <summary>
        /// Kept as text, so the serializer does no date parsing or formatting; ValueSpecified
        /// controls whether it is written, the same way as in FloatingParameter.
        /// </summary>
        [XmlAttribute("value")]
        public string Value { get; set; }

        [XmlIgnore]
        public bool ValueSpecified { get; set; }

        public override ParameterValueType ParameterValueType {
            get { return ParameterValueType.DateTime; }
        }
    }
}
