/*
 * Describes a Poisson distribution by its mean alone, kept as an optional attribute that the
 * XmlSerializer writes only when MeanSpecified is true and flags as true when it reads one.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Prirenor.PM.BusinessEntities.PAF
{  
	[Serializable]
	[XmlRoot("PoissonDistribution",Namespace="http://paf/0.3",IsNullable=false)]
	[XmlType(AnonymousType=true,Namespace="http://paf/0.3")]
	public class PoissonDistribution : DistributionParameter
	{
		[XmlAttribute("mean")]
		public double Mean {get;set;}
		[XmlIgnore]
		public bool MeanSpecified {get;set;}

        public DistributionType Type { get { return DistributionType.Poisson; } }

		public override ParameterValueType ParameterValueType
		{
			get {return ParameterValueType.PoissonDistribution;}
		}
		
		public PoissonDistribution()
		{
		}
	}
}
