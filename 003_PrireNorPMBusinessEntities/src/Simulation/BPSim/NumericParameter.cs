/*
 * A BPSim constant parameter holding a whole-number value attribute, with a time unit and a
 * currency unit that stay in memory only.
 */
using System;
using System.Xml.Serialization;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;


namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{
    [Serializable]
    [XmlRoot("NumericParameter", Namespace = "http://www.bpsim.org/schemas/1.0", IsNullable = false)]
    [XmlType(AnonymousType = true, Namespace = "http://www.bpsim.org/schemas/1.0")]
    public class NumericParameter : ConstantParameter
    {
        [XmlAttribute("value")]
        public long Value { get; set; }

        [XmlIgnore]
        public TimeUnit TimeUnit { get; set; }

        [XmlIgnore]
        public string CurrencyUnit { get; set; }

        /// <summary>
        /// When this is false, the value attribute is left out even if Value is nonzero; reading
        /// sets it when the attribute is present.
        /// </summary>
        [XmlIgnore]
        public bool ValueSpecified { get; set; }

        public override ParameterValueType ParameterValueType { get { return ParameterValueType.Numeric; } }
    }
}
