/*
 * Holds the mean and standard deviation of a lognormal distribution parameter for BPSim simulation
 * data. Both are read and written as XML attributes of a LogNormalDistribution element. Type and
 * ParameterValueType return fixed values that identify this parameter kind among the
 * DistributionParameter subclasses.
 */
using System;
using System.Xml.Serialization;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{
    /// <summary>
    /// Lognormal distribution
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true,Namespace = "http://www.bpsim.org/schemas/1.0")]
    [System.Xml.Serialization.XmlRootAttribute("LogNormalDistribution",Namespace = "http://www.bpsim.org/schemas/1.0",IsNullable = false)]
    public partial class LogNormalDistribution : DistributionParameter
    {
        /// <summary>
        /// Mean
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("mean")]
        public double Mean { get; set; }
        /// <summary>
        /// XmlSerializer writes the mean attribute only while MeanSpecified is true, and it sets
        /// the flag on read when the attribute is present, so set both together.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool MeanSpecified { get; set; }

        /// <summary>
        /// Standard desviation
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("standardDeviation")]
        public double StandardDeviation { get; set;  }
        /// <summary>
        /// The same pairing applies to standardDeviation: while this flag stays false, even a
        /// non-zero deviation is not written.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool StandardDeviationSpecified { get; set; }

        /// <summary>
        /// Type of the distribution
        /// </summary>
        public override DistributionType Type { get { return DistributionType.LogNormal; } }

        /// <summary>
        /// Returns the governing parameter
        /// </summary>
        public override ParameterValueType ParameterValueType { get { return ParameterValueType.LogNormalDistribution; } }

        /// <summary>
        /// Default constructor
        /// </summary>
        public LogNormalDistribution() : base()
        {
        }
    }
}
