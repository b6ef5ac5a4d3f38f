/*
 * Describes a BPSim binomial distribution whose probability and trials values are written as XML
 * attributes. Each Specified flag follows the XmlSerializer convention: when the flag is false the
 * matching attribute is left out on write, and on read it becomes true when the attribute is
 * present.
 */
using System;
using System.Xml.Serialization;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{
    [Serializable]
    [XmlType(AnonymousType = true, Namespace="http://www.bpsim.org/schemas/1.0")]
    [XmlRootAttribute("BinomialDistribution", Namespace="http://www.bpsim.org/schemas/1.0", IsNullable=false)]
    public class BinomialDistribution : DistributionParameter {
    
        [XmlAttributeAttribute("probability")]
        public double Probability {
            get;
            set;
        }

        /// <summary>
        /// Set this to true along with Probability, otherwise the attribute is omitted even for a
        /// nonzero value.
        /// </summary>
        [XmlIgnoreAttribute()]
        public bool ProbabilitySpecified {
            get;
            set;
        }

        [XmlAttributeAttribute("trials")]
        public long Trials {
            get;
            set;
        }

        [XmlIgnoreAttribute()]
        public bool TrialsSpecified {
            get;
            set;
        }

        /// <summary>
        /// Both kind properties are fixed for this subclass, so callers can branch on them without
        /// checking the type.
        /// </summary>
        public override DistributionType Type {
            get { return DistributionType.Binomial; }
        }

        public override ParameterValueType ParameterValueType {
            get { return ParameterValueType.BinomialDistribution; }
        }
    }
}
