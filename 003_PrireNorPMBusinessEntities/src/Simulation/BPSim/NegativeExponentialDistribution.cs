/*
 * Holds the single mean of a negative exponential distribution parameter for BPSim simulation
 * data, mapped to the mean attribute of a NegativeExponentialDistribution XML element. Fixed Type
 * and ParameterValueType values identify this parameter kind.
 */
using System;
using System.Xml.Serialization;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{
    /// <summary>
    /// NegativeExponent Distribution
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true,Namespace = "http://www.bpsim.org/schemas/1.0")]
    [System.Xml.Serialization.XmlRootAttribute("NegativeExponentialDistribution",Namespace = "http://www.bpsim.org/schemas/1.0",IsNullable = false)]
    public partial class NegativeExponentialDistribution : DistributionParameter
    {
        /// <summary>
        /// Mean
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("mean")]
        public double Mean { get; set; }
        /// <summary>
        /// The mean attribute is written only while MeanSpecified is true, and a read sets the flag
        /// when it finds the attribute, so a mean assigned without the flag is not saved.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool MeanSpecified { get; set; }

        /// <summary>
        /// Type of the distribution
        /// </summary>
        public DistributionType Type { get { return DistributionType.NegativeExponential; } }

        /// <summary>
        /// Returns the governing parameter
        /// </summary>
        public override ParameterValueType ParameterValueType { get { return ParameterValueType.NegativeExponentialDistribution; } }
        /// <summary>
        /// Default constructor
        /// </summary>
        public NegativeExponentialDistribution() : base()
        {
        }
    }
}
