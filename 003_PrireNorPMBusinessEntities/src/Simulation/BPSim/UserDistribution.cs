using System;
using System.Xml.Serialization ;
using System.Collections.Generic ;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

// BPSim copy of the PAF type of the same name (the BPSim classes are the PAF classes under a new namespace).
namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.bpsim.org/schemas/1.0")]
	[System.Xml.Serialization.XmlRootAttribute("UserDistribution", Namespace="http://www.bpsim.org/schemas/1.0", IsNullable=false)]
	public partial class UserDistribution : DistributionParameter {
		
		/// <summary>
		/// Starts empty. Each point is written as its own UserDistributionDataPoint element, in
		/// list order.
		/// </summary>
		private List<UserDistributionDataPoint> userDistributionDataPointField;
		
		public UserDistribution()
        {
			this.userDistributionDataPointField = new List<UserDistributionDataPoint>();
		}
		
		[System.Xml.Serialization.XmlElementAttribute("UserDistributionDataPoint")]
		public List<UserDistributionDataPoint> UserDistributionDataPoint {
			get {
				return this.userDistributionDataPointField;
			}
			set {
				this.userDistributionDataPointField = value;
			}
		}

        /// <summary>
        /// Get the distribution parameter type
        /// </summary>
        public override DistributionType Type
        {
            get
            {
                return DistributionType.User;
            }
        }

        /// <summary>
        /// Get the parameter value type
        /// </summary>
        public override ParameterValueType ParameterValueType
        {
            get
            {
                return ParameterValueType.UserDistribution;
            }
        }

    }
}
