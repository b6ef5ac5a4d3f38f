/*
 * A BPSim Poisson distribution parameter, serialized as an XML element with a single mean
 * attribute. Mean and MeanSpecified follow the XmlSerializer Specified pattern. The mean attribute
 * is written only when MeanSpecified is true, and reading a mean attribute sets MeanSpecified to
 * true. So a Mean of 0 with MeanSpecified false produces no attribute at all.
 */
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;
namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.bpsim.org/schemas/1.0")]
    [System.Xml.Serialization.XmlRootAttribute("PoissonDistribution", Namespace="http://www.bpsim.org/schemas/1.0", IsNullable=false)]
    public class PoissonDistribution : DistributionParameter {
        
        private double meanField;
        
        private bool meanFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("mean")]
        public double Mean {
            get {
                return this.meanField;
            }
            set {
                this.meanField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MeanSpecified {
            get {
                return this.meanFieldSpecified;
            }
            set {
                this.meanFieldSpecified = value;
            }
        }
        
        /// <summary>
        /// Has no setter, so XmlSerializer does not write it; it always reports Poisson.
        /// </summary>
        public DistributionType Type
        {
            get
            {
                return DistributionType.Poisson;
            }
        }

        /// <summary>
        /// Gets the parameter value type.
        /// </summary>
        /// <returns>Parameter value type.</returns>
        public override ParameterValueType ParameterValueType
        {
            get
            {
                return ParameterValueType.PoissonDistribution;
            }
        }
    }
}
