/*
 * A BPSim constant parameter whose duration is kept as a string and written as a value attribute;
 * it reports its value type as Duration.
 */
using System;
using System.Xml.Serialization;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;


namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{
    [Serializable]
    [XmlRoot("DurationParameter", Namespace = "http://www.bpsim.org/schemas/1.0", IsNullable = false)]
    [XmlType(AnonymousType = true, Namespace = "http://www.bpsim.org/schemas/1.0")]
    public class DurationParameter : ConstantParameter
    {
        /// <summary>
        /// The string is written as it stands and is not parsed into a TimeSpan.
        /// </summary>
        [XmlAttribute(AttributeName = "value", DataType = "duration")]
        public String Value { get; set; }

        public override ParameterValueType ParameterValueType { get { return ParameterValueType.Duration; } }
    }
}
