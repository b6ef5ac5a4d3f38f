/*
 * A BPSim normal distribution cut to a range, with mean, standard deviation, min and max as XML
 * attributes, each paired with a Specified flag that decides whether it is written.
 */
using System;
using System.Xml.Serialization;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{
    [Serializable]
    [XmlRoot("TruncatedNormalDistribution", Namespace = "http://www.bpsim.org/schemas/1.0", IsNullable = false)]
    [XmlType(AnonymousType = true, Namespace = "http://www.bpsim.org/schemas/1.0")]
    public class TruncatedNormalDistribution : DistributionParameter
    {
        [XmlAttribute("mean")]
        public double Mean { get; set; }

        [XmlIgnore]
        public bool MeanSpecified { get; set; }

        [XmlAttribute("standardDeviation")]
        public double StandardDeviation { get; set; }

        [XmlIgnore]
        public bool StandardDeviationSpecified { get; set; }

        [XmlAttribute("min")]
        public double Minimum { get; set; }

        /// <summary>
        /// With this false no min attribute is written, so a Minimum set without also setting the
        /// flag is lost on save.
        /// </summary>
        [XmlIgnore]
        public bool MinimumSpecified { get; set; }

        [XmlAttribute("max")]
        public double Maximum { get; set; }

        [XmlIgnore]
        public bool MaximumSpecified { get; set; }

        /// <summary>
        /// Read-only and not an override, so it is not serialized; it always returns
        /// TruncatedNormal.
        /// </summary>
        public DistributionType Type
        {
            get { return DistributionType.TruncatedNormal; }
        }

        public override ParameterValueType ParameterValueType { get { return ParameterValueType.TruncatedNormalDistribution; } }
    }
}
