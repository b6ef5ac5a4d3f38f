/*
 * Describes a binomial distribution as an XML element whose success probability and trial count
 * are optional attributes, each paired with a Specified flag that decides whether it is written.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Prirenor.PM.BusinessEntities.PAF
{  
	[Serializable]
	[XmlType(AnonymousType=true,Namespace="http://paf/0.3")]
	[XmlRoot("BinomialDistribution",Namespace="http://paf/0.3",IsNullable=false)]
	public class BinomialDistribution : DistributionParameter
	{
		[XmlAttribute("probability")]
		public double Probability {get;set;}
		[XmlIgnore]
		public bool ProbabilitySpecified {get;set;}

		/// <summary>
		/// Trials is a long, so the attribute is read and written as an integer, and a fractional
		/// value in the XML fails to parse.
		/// </summary>
		[XmlAttribute("trials")]
		public long Trials {get;set;}
		[XmlIgnore]
		public bool TrialsSpecified {get;set;}


		public override DistributionType Type { get { return DistributionType.Binomial; } }

		public override ParameterValueType ParameterValueType
		{
			get {return ParameterValueType.BinomialDistribution;}
		}
		
		public BinomialDistribution()
		{
		}
	}
}
