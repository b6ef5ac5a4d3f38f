/*
 * A BPSim normal distribution given by a mean and a standard deviation, both XML attributes, each
 * with a Specified flag.
 */
using System;
using System.Xml.Serialization;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{
    [Serializable]
    [XmlRoot("NormalDistribution", Namespace = "http://www.bpsim.org/schemas/1.0", IsNullable = false)]
    [XmlType(AnonymousType = true, Namespace = "http://www.bpsim.org/schemas/1.0")]
    public class NormalDistribution : DistributionParameter
    {
        [XmlAttribute("mean")]
        public double Mean { get; set; }

        /// <summary>
        /// The serializer writes the mean attribute only when this is true, and sets it to true
        /// when reading finds one.
        /// </summary>
        [XmlIgnore]
        public bool MeanSpecified { get; set; }

        [XmlAttribute("standardDeviation")]
        public double StandardDeviation { get; set; }

        [XmlIgnore]
        public bool StandardDeviationSpecified { get; set; }

        /// <summary>
        /// Read-only and not an override, so the serializer skips it; it always returns Normal.
        /// </summary>
        public DistributionType Type
        {
            get { return DistributionType.Normal; }
        }

        public override ParameterValueType ParameterValueType { get { return ParameterValueType.NormalDistribution; } }
    }
}
