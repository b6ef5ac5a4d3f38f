using System;
using System.Xml.Serialization;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{
    /// <summary>
    /// The xpdl element TriangularDistribution.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true,Namespace = "http://www.bpsim.org/schemas/1.0")]
    [XmlRoot("TriangularDistribution",Namespace = "http://www.bpsim.org/schemas/1.0",IsNullable = false)]
    public class TriangularDistribution : DistributionParameter
    {

        /// <summary>
        /// The values for this type.
        /// </summary>
        [XmlAttribute("mode")]
        public double Mode { get; set; }

        /// <summary>
        /// The values for this type.
        /// </summary>
        [XmlIgnore]
        public bool MostLikelySpecified { get; set; }

        /// <summary>
        /// The values for this type.
        /// </summary>
        [XmlAttribute("min")]
        public double Minimum { get; set; }
        
        /// <summary>
        /// The values for this type.
        /// </summary>
        [XmlIgnore]
        public bool MinimumSpecified { get; set; }

        /// <summary>
        /// The values for this type.
        /// </summary>
        [XmlAttribute("max")]
        public double Maximum { get; set; }
        
        /// <summary>
        /// The values for this type.
        /// </summary>
        [XmlIgnore]
        public bool MaximumSpecified { get; set; }

        /// <summary>
        /// The values for this type.
        /// </summary>
        public new DistributionType Type
        {
            // Declared with new, so a caller holding a DistributionParameter reference still gets
            // Normal from the base Type. Only a TriangularDistribution-typed reference reads
            // Triangular here. Use ParameterValueType for a kind check that works through the base
            // type.
            get { return DistributionType.Triangular; }
        }

        /// <summary>
        /// The values for this type.
        /// </summary>
        public override ParameterValueType ParameterValueType
        {
            // Overrides the base, so this value is correct even through a ParameterValue
            // reference. Mode, min and max are always written because no Specified flag is tied to
            // them by name: MostLikelySpecified does not match Mode, and double cannot be left
            // out, so 0 is written when a value is unset.
            get  {  return ParameterValueType.TriangularDistribution;  }
        }
    }
}
