using System;
using System.Xml.Serialization;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim {
	[Serializable]
	[XmlType(Namespace="http://www.bpsim.org/schemas/1.0")]
	public class DistributionParameter : ParameterValue {

		/// <summary>
		/// Ignored by the serializer, so the distribution kind is never written as an attribute.
		/// The base reports Normal; subclasses hide or override it.
		/// </summary>
		[XmlIgnore]
		public virtual DistributionType Type { 
			get {
				return DistributionType.Normal;
			}
		}

		/// <summary>
		/// Not serialized; held only in memory.
		/// </summary>
		[XmlIgnore]
		public TimeUnit TimeUnit { get; set; }

		/// <summary>
		/// The values for this type.
		/// </summary>
		[XmlIgnore]
		public bool TimeUnitSpecified { get; set; }

		/// <summary>
		/// The values for this type.
		/// </summary>
        [XmlIgnore]
		public string CurrencyUnit { get; set; }
		
	}
}
