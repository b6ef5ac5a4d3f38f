using System;
using System.Xml.Serialization;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim {
	/// <summary>
	/// XmlInclude lets the serializer write and read the derived parameter types through a
	/// ParameterValue reference; a new subclass must be listed here too.
	/// </summary>
	[XmlInclude(typeof(ConstantParameter))]
	[XmlInclude(typeof(DistributionParameter))]
	
	[XmlType(Namespace="http://www.bpsim.org/schemas/1.0")]
	[XmlRoot(Namespace="http://www.bpsim.org/schemas/1.0", IsNullable=false)]
	[Serializable]
	public class ParameterValue {
		
		/// <summary>
        /// The values for this type.
        /// </summary>
		[XmlAttribute(AttributeName="validFor", DataType="IDREF")]
		public string ValidFor { get; set; }
		
		/// <summary>
        /// The values for this type.
        /// </summary>
		[XmlAttribute("instance")]
		public string Instance { get; set; }
		
		/// <summary>
        /// The values for this type.
        /// </summary>
		[XmlAttribute("result")]
		public ResultType Result { get; set; }
		
		/// <summary>
		/// Result is written only when this flag is true.
		/// </summary>
		[XmlIgnore]
		public bool ResultSpecified { get; set; }
		
		/// <summary>
        /// The values for this type.
        /// </summary>
		public virtual ParameterValueType ParameterValueType { 
			// The base class returns None; subclasses override this to report their concrete kind.
			get {
				return ParameterValueType.None;
			}
		}
		
	}
}
