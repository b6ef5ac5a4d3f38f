/*
 * Represents an enumeration parameter as a list of alternative parameter values, which may be
 * constants, distributions, expressions or further nested EnumParameter elements.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Prirenor.PM.BusinessEntities.PAF
{  
	[Serializable]
	[XmlType(AnonymousType=true,Namespace="http://paf/0.3")]
	[XmlRoot("EnumParameter",Namespace="http://paf/0.3",IsNullable=false)]
	public class EnumParameter : ParameterValue
	{
		public EnumParameter()
		{
		    // Starting with an empty list lets the XmlSerializer add items when reading, and keeps
		    // Items non-null for new instances.
		    this.Items = new List<ParameterValue>();
		}

		/// <summary>
		/// The element name selects the concrete class on read, and the item's runtime type selects
		/// the element name on write; for example, a NormalDistribution item is written as a
		/// NormalDistribution element. A ParameterValue subtype that is not listed here cannot be
		/// serialized in this list.
		/// </summary>
		[XmlElement("ExpressionParameter",typeof(ExpressionParameter))]
		[XmlElement("TruncatedNormalDistribution",typeof(TruncatedNormalDistribution))]
		[XmlElement("UniformDistribution",typeof(UniformDistribution))]
		[XmlElement("GammaDistribution",typeof(GammaDistribution))]
		[XmlElement("LogNormalDistribution",typeof(LogNormalDistribution))]
		[XmlElement("WeibullDistribution",typeof(WeibullDistribution))]
		[XmlElement("BinomialDistribution",typeof(BinomialDistribution))]
		[XmlElement("BooleanParameter",typeof(BooleanParameter))]
		[XmlElement("DateTimeParameter",typeof(DateTimeParameter))]
		[XmlElement("DurationParameter",typeof(DurationParameter))]
		[XmlElement("EnumParameter",typeof(EnumParameter))]
		[XmlElement("ErlangDistribution",typeof(ErlangDistribution))]
		[XmlElement("FloatingParameter",typeof(FloatingParameter))]
		[XmlElement("BetaDistribution",typeof(BetaDistribution))]
		[XmlElement("NegativeExponentialDistribution",typeof(NegativeExponentialDistribution))]
		[XmlElement("NormalDistribution",typeof(NormalDistribution))]
		[XmlElement("NumericParameter",typeof(NumericParameter))]
		[XmlElement("ParameterValue",typeof(ParameterValue))]
		[XmlElement("PoissonDistribution",typeof(PoissonDistribution))]
		[XmlElement("StringParameter",typeof(StringParameter))]
		[XmlElement("TriangularDistribution",typeof(TriangularDistribution))]
		[XmlElement("UserDistribution",typeof(UserDistribution))]
		public List<ParameterValue> Items
		{
			get;
			set;
		}


		public override ParameterValueType ParameterValueType
		{
			get {return ParameterValueType.Enum;}
		}
	}
}
