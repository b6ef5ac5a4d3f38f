/*
 * A BPSim Weibull distribution given by shape and scale attributes, each written only when its
 * Specified flag is set.
 */
using System;
using System.Xml.Serialization;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{
    [Serializable]
    [XmlRoot("WeibullDistribution", Namespace = "http://www.bpsim.org/schemas/1.0", IsNullable = false)]
    [XmlType(AnonymousType = true, Namespace = "http://www.bpsim.org/schemas/1.0")]
    public class WeibullDistribution : DistributionParameter
    {
        [XmlAttribute("shape")]
        public double Shape { get; set; }

        /// <summary>
        /// Reading sets this when a shape attribute is found; after assigning Shape in code, set it
        /// too or the value is not saved.
        /// </summary>
        [XmlIgnore]
        public bool ShapeSpecified { get; set; }

        [XmlAttribute("scale")]
        public double Scale { get; set; }

        [XmlIgnore]
        public bool ScaleSpecified { get; set; }

        /// <summary>
        /// Read-only, so the serializer ignores it; it always returns Weibull.
        /// </summary>
        public DistributionType Type
        {
            get { return DistributionType.Weibull; }
        }

        public override ParameterValueType ParameterValueType { get { return ParameterValueType.WeibullDistribution; } }
    }
}
