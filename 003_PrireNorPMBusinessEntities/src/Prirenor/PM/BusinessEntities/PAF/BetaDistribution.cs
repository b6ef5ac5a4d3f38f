/*
 * Describes a beta distribution as an XML element with optional shape and scale attributes, and
 * reports its kind through both the DistributionType and the ParameterValueType overrides.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Prirenor.PM.BusinessEntities.PAF
{  
	[Serializable]
	[XmlType(AnonymousType=true,Namespace="http://paf/0.3")]
	[XmlRoot("BetaDistribution",Namespace="http://paf/0.3",IsNullable=false)]
	public class BetaDistribution : DistributionParameter
	{
		[XmlAttribute("shape")]
		public double Shape {get;set;}
		/// <summary>
		/// XmlSerializer writes the shape attribute only when this flag is true, and sets it to
		/// true when it reads one.
		/// </summary>
		[XmlIgnore]
		public bool ShapeSpecified {get;set;}

		[XmlAttribute("scale")]
		public double Scale {get;set;}
		[XmlIgnore]
		public bool ScaleSpecified {get;set;}

        public override DistributionType Type { get { return DistributionType.Beta; } }

		public override ParameterValueType ParameterValueType
		{
			get {return ParameterValueType.BetaDistribution;}
		}

		public BetaDistribution()
		{
		}
	}
}
