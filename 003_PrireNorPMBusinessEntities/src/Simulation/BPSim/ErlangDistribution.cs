/*
 * Holds an Erlang distribution for BPSim XML as an ErlangDistribution element with mean and k
 * attributes. Each value has a Specified flag: XmlSerializer checks it before writing the
 * attribute and sets it when reading one. Type and ParameterValueType return fixed values, which
 * identify the distribution to code that holds it as a DistributionParameter.
 */
using System;
using System.Xml.Serialization ;
using System.Collections.Generic ;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

// BPSim copy of the PAF type of the same name (the BPSim classes are the PAF classes under a new namespace).
namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.bpsim.org/schemas/1.0")]
	[System.Xml.Serialization.XmlRootAttribute("ErlangDistribution", Namespace="http://www.bpsim.org/schemas/1.0", IsNullable=false)]
	public partial class ErlangDistribution : DistributionParameter {
		
		private double meanField;
		
		/// <summary>
		/// Must be set true along with Mean. Setting Mean to 2.5 alone writes no mean attribute,
		/// and reading a file without one leaves Mean at 0 with this flag false.
		/// </summary>
		private bool meanFieldSpecified;
		
		private double kField;
		
		private bool kFieldSpecified;
		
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
		
		[System.Xml.Serialization.XmlAttributeAttribute("k")]
		public double K {
			get {
				return this.kField;
			}
			set {
				this.kField = value;
			}
		}
		
		/// <summary>
		/// Follows the same rule for K: for K 3 with KSpecified true, the element gets k="3".
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool KSpecified {
			get {
				return this.kFieldSpecified;
			}
			set {
				this.kFieldSpecified = value;
			}
		}

        /// <summary>
        /// Get the distribution parameter type
        /// </summary>
        public override DistributionType Type
        {
            get
            {
                return DistributionType.Erlang;
            }
        }

        /// <summary>
        /// Get the parameter value type
        /// </summary>
        public override ParameterValueType ParameterValueType
        {
            get
            {
                // ErlangDistribution is the single bit 256, so it can be ORed with other kinds to
                // build a set of allowed kinds.
                return ParameterValueType.ErlangDistribution;
            }
        }

	}
}
