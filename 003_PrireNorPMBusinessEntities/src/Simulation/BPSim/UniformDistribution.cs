/*
 * Holds a uniform distribution for BPSim XML as a UniformDistribution element whose min and max
 * attributes map to Minimum and Maximum. Each bound has a Specified companion that XmlSerializer
 * checks before writing the bound and sets when reading it. A missing bound therefore shows as
 * false rather than being mistaken for a zero.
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
	[System.Xml.Serialization.XmlRootAttribute("UniformDistribution", Namespace="http://www.bpsim.org/schemas/1.0", IsNullable=false)]
	public partial class UniformDistribution : DistributionParameter {
		
		private double minField;
		
		/// <summary>
		/// Must be set true along with Minimum, or the min attribute is not written.
		/// </summary>
		private bool minFieldSpecified;
		
		private double maxField;
		
		private bool maxFieldSpecified;
		
		[System.Xml.Serialization.XmlAttributeAttribute("min")]
		public double Minimum {
			get {
				return this.minField;
			}
			set {
				this.minField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MinimumSpecified {
			get {
				return this.minFieldSpecified;
			}
			set {
				this.minFieldSpecified = value;
			}
		}
		
		/// <summary>
		/// For Minimum 1 and Maximum 5 with both flags true, the element reads min="1" max="5".
		/// With MaximumSpecified false, only min is written.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute("max")]
		public double Maximum {
			get {
				return this.maxField;
			}
			set {
				this.maxField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MaximumSpecified {
			get {
				return this.maxFieldSpecified;
			}
			set {
				this.maxFieldSpecified = value;
			}
		}

        /// <summary>
        /// Get the distribution parameter type
        /// </summary>
        public override DistributionType Type
        {
            get
            {
                return DistributionType.Uniform;
            }
        }

        /// <summary>
        /// Get the parameter value type
        /// </summary>
        public override ParameterValueType ParameterValueType
        {
            get
            {
                // UniformDistribution is the single flag bit 65536, which can be ORed with other
                // kinds into a set of allowed kinds.
                return ParameterValueType.UniformDistribution;
            }
        }

	}
}
