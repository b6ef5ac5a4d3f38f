/*
 * Defines an enumerated simulation parameter whose value is a list of other parameter values. The
 * XmlElement attributes map each concrete parameter or distribution type to its own element name.
 * XmlSerializer therefore writes each item under that name and reads it back into the matching
 * type, including nested EnumParameter items. The list is created in the constructor, so a new
 * instance starts empty rather than null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.bpsim.org/schemas/1.0")]
	[System.Xml.Serialization.XmlRootAttribute("EnumParameter", Namespace="http://www.bpsim.org/schemas/1.0", IsNullable=false)]
	[Serializable]
    public class EnumParameter : ParameterValue {
        public EnumParameter()
        {
            this.Items = new List<ParameterValue>();
        }
        /// <summary>
        /// Each item type must be listed here: an item whose runtime type has no entry cannot be
        /// serialized. The setter is public, so callers may replace the list, including with null.
        /// </summary>
        [XmlElement("ErlangDistribution", typeof(ErlangDistribution))]
        [XmlElement("TruncatedNormalDistribution", typeof(TruncatedNormalDistribution))]
        [XmlElement("UniformDistribution", typeof(UniformDistribution))]
        [XmlElement("UserDistribution", typeof(UserDistribution))]
        [XmlElement("WeibullDistribution", typeof(WeibullDistribution))]
        [XmlElement("LogNormalDistribution", typeof(LogNormalDistribution))]
        [XmlElement("BetaDistribution", typeof(BetaDistribution))]
        [XmlElement("NegativeExponentialDistribution", typeof(NegativeExponentialDistribution))]
        [XmlElement("BinomialDistribution", typeof(BinomialDistribution))]
        [XmlElement("NormalDistribution", typeof(NormalDistribution))]
        [XmlElement("ExpressionParameter", typeof(ExpressionParameter))]
        [XmlElement("FloatingParameter", typeof(FloatingParameter))]
        [XmlElement("GammaDistribution", typeof(GammaDistribution))]
        [XmlElement("NumericParameter", typeof(NumericParameter))]
        [XmlElement("ParameterValue", typeof(ParameterValue))]
        [XmlElement("BooleanParameter", typeof(BooleanParameter))]
        [XmlElement("DateTimeParameter", typeof(DateTimeParameter))]
        [XmlElement("DurationParameter", typeof(DurationParameter))]
        [XmlElement("EnumParameter", typeof(EnumParameter))]
        [XmlElement("PoissonDistribution", typeof(PoissonDistribution))]
        [XmlElement("StringParameter", typeof(StringParameter))]
        [XmlElement("TriangularDistribution", typeof(TriangularDistribution))]
        public List<ParameterValue> Items
        {
            get;
            set;
        }

        public override ParameterValueType ParameterValueType
        {
            get { return ParameterValueType.Enum; }
        }
    }
}
